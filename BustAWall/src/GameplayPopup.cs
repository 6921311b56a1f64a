/*
 * Short-lived on-screen popups that animate from a start state to an end state over a fixed
 * lifetime and then switch themselves off. The abstract base keeps start and end values for
 * position, scale and alpha and copies the start values into the current ones in Initialize. Each
 * Update then eases the current values toward the end values and spins the popup by a rotation
 * speed that itself changes over time. Subclasses set the end points and lifetime in Initialize
 * before calling the base, pick their content in LoadContent, and draw with the screen manager's
 * shared sprite batch.
 */
using System;
using Microsoft.Xna.Framework;
using GameStateManagement;
using Microsoft.Xna.Framework.Graphics;


namespace BustAWall
{
    public abstract class GameplayPopup : DrawableGameComponent
    {
        public float Amount { get; set; }        // float to hold current amount of transition.

        public ScreenManager ScreenManager { get; set; }

        public float StartAlpha { get; set; }
        public float EndAlpha { get; set; }
        public Vector2 StartPosition { get; set; }
        public Vector2 EndPosition { get; set; }
        public Vector2 Origin { get; set; }
        public Vector2 StartScale { get; set; }
        public Vector2 EndScale { get; set; }
        public float Rotation { get; set; }
        public float Rotating { get; set; }
        public float RotatingChange { get; set; }
        public TimeSpan LifeTime { get; set; }

        protected float CurrentAlpha;
        protected Vector2 CurrentPosition;
        public Vector2 CurrentScale;

        protected TimeSpan timeSinceStart;

        public GameplayPopup(ScreenManager screenManager)
            : base(screenManager.Game)
        {
            ScreenManager = screenManager;
        }

        /// <summary>
        /// Subclasses must set their Start values before this base call, because it copies them
        /// into the current values and restarts the clock.
        /// </summary>
        public override void Initialize()
        {
            timeSinceStart = TimeSpan.Zero;
            CurrentPosition = StartPosition;
            CurrentScale = StartScale;
            CurrentAlpha = StartAlpha;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            timeSinceStart += gameTime.ElapsedGameTime;

            // Once disabled, the game stops calling Update, so the popup keeps its last computed
            // state; it is not removed from the components here.
            if (timeSinceStart > LifeTime)
            {
                Enabled = false;            // The game component is still active, but now gets turned off.
            }

            float progress = (float)timeSinceStart.TotalSeconds / (float)LifeTime.TotalSeconds;

            // Amount runs from 1 at the start to 0 at LifeTime and falls fastest early on. Because
            // SmoothStep is given End first and Start second, an Amount of 1 yields the start
            // values and 0 yields the end values. At half the lifetime Amount is 0.25 and the
            // SmoothStep weight is 0.156, so a bonus scale going from 1 to 4 is already about
            // 3.53.
            Amount = (float)Math.Pow(1f-progress, 2);

            CurrentPosition.X = MathHelper.SmoothStep(EndPosition.X, StartPosition.X, Amount);
            CurrentPosition.Y = MathHelper.SmoothStep(EndPosition.Y, StartPosition.Y, Amount);
            CurrentScale.X = MathHelper.SmoothStep(EndScale.X, StartScale.X, Amount);
            CurrentScale.Y = MathHelper.SmoothStep(EndScale.Y, StartScale.Y, Amount);
            CurrentAlpha = MathHelper.SmoothStep(EndAlpha, StartAlpha, Amount);

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Rotating acts as an angular speed and RotatingChange as its rate of change, both
            // scaled by frame time. The rotation step uses the speed from before this frame's
            // change.
            Rotation += Rotating * elapsed;
            Rotating += RotatingChange * elapsed;

            base.Update(gameTime);
        }
    }

    // Draw a sprite to represent an extra life.
    public class ExtraLifeGameplayPopup : GameplayPopup
    {
        Texture2D _tex;
        Rectangle _sourceRectangle;

        public ExtraLifeGameplayPopup(ScreenManager screenManager, Vector2 startPosition, Vector2 endPosition) : base(screenManager)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public override void Initialize()
        {
            // The sprite is cut from the gameplay texture using the paddle's source rectangle, and
            // the origin is set to its centre so that scaling and rotation happen about the
            // middle.
            _sourceRectangle = Screens.GameplayScreen.PaddleRect;

            StartScale = new Vector2(0.75f, 0.75f);
            EndScale = new Vector2(1f, 1f);
            StartAlpha = 0.5f;
            EndAlpha = 1f;
            LifeTime = TimeSpan.FromSeconds(1);
            Origin = new Vector2(_sourceRectangle.Width / 2, _sourceRectangle.Height / 2);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            _tex = Screens.GameplayScreen.GameTexture;

            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            Color c = new Color(Color.White, CurrentAlpha);

            SpriteBatch batch = ScreenManager.SpriteBatch;


            // Only Draw is called here, not Begin or End, so this must run while the screen
            // manager's sprite batch is inside a Begin/End pair.
            batch.Draw(_tex, CurrentPosition, _sourceRectangle, c, Rotation, Origin, CurrentScale, SpriteEffects.None, 0.00f);

            base.Draw(gameTime);
        }
    }

    // Gameplay bonus message.
    public class BonusGameplayPopup : GameplayPopup
    {
        string _message;

        SpriteFont _font;

        public BonusGameplayPopup(ScreenManager screenManager, string message, Vector2 startPosition, Vector2 endPosition)
            : base(screenManager)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
            _message = message;

        }

        public override void Initialize()
        {
            // The text grows to four times its size and fades to invisible over one second.
            StartScale = new Vector2(1f, 1f);
            EndScale = new Vector2(4f, 4f);
            StartAlpha = 1f;
            EndAlpha = 0f;
            LifeTime = TimeSpan.FromSeconds(1);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            _font = Game.Content.Load<SpriteFont>(@"Fonts\MainNormal");

            Vector2 recSize = _font.MeasureString(_message);

            // Centring the origin on the measured text keeps the message centred on its position
            // as it grows.
            Origin = new Vector2(recSize.X / 2, recSize.Y / 2);
            
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color color = new Color(Color.White, CurrentAlpha);
            Color borderColor = new Color(Color.Black, CurrentAlpha);

            TextManager.DrawBorderText(spriteBatch, ScreenManager.Font, _message, CurrentPosition, color,
                                       borderColor, 2, Rotation, Origin, CurrentScale, SpriteEffects.None, 0f, 0.1f);

            base.Draw(gameTime);
        }

    }


}
