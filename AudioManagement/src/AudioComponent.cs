/*
 * Loads an audio engine and its sound and wave banks from the content root, then advances the
 * engine on each game update while exposing the sound bank to callers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace AudioManagement
{
    public class AudioComponent : GameComponent
    {
        private AudioEngine _engine;
        private SoundBank _soundBank;
        private WaveBank _waveBank;

        public SoundBank SoundBank
        {
            get { return _soundBank; }
        }

        public AudioComponent(Game game, string projectPath, string soundBankPath, string waveBankPath) : base(game)
        {
            // Paths join root, backslash, name and extension, e.g. "Content\music.xgs"; the engine
            // is created first because both banks take it.
            _engine = new AudioEngine(game.Content.RootDirectory + "\\" + projectPath + ".xgs");
            _soundBank = new SoundBank(_engine, game.Content.RootDirectory + "\\" + soundBankPath + ".xsb");
            _waveBank = new WaveBank(_engine, game.Content.RootDirectory + "\\" + waveBankPath + ".xwb");
        }

        public override void Update(GameTime gameTime)
        {
            // Advances engine processing once per game update.
            _engine.Update();

            base.Update(gameTime);
        }
    }
}
