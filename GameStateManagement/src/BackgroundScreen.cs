using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>How a <see cref="BackgroundScreen"/> places its texture.</summary>
    public enum BackgroundFillMode
    {
        /// <summary>At its own size, centred on the screen.</summary>
        Center,

        /// <summary>Stretched over the whole screen.</summary>
        Fill,
    }

    /// <summary>
    /// A picture behind the other screens; never covered, so it stays drawn under them.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        private readonly string _textureName;
        private Texture2D _texture;

        /// <summary>A background showing the named texture asset.</summary>
        public BackgroundScreen(string textureName)
        {
            _textureName = textureName;
            TransitionOnTime = TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>How the texture is placed.</summary>
        public BackgroundFillMode FillMode { get; set; }

        /// <summary>Loads the texture through the game's content manager.</summary>
        public override void LoadContent()
        {
            _texture = ScreenManager.Game.Content.Load<Texture2D>(_textureName);
        }

        /// <summary>Runs the transition as if nothing covered the screen.</summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>Draws the texture, fading with the transition.</summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle area = FillMode == BackgroundFillMode.Fill ? viewport.Bounds
                : new Rectangle((viewport.Width - _texture.Width) / 2, (viewport.Height - _texture.Height) / 2, _texture.Width, _texture.Height);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(_texture, area, Color.White * TransitionAlpha);
            ScreenManager.SpriteBatch.End();
        }
    }
}
