using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Runs the stack of screens: reads input once a frame, updates the screens from the top
    /// down, gives input to the topmost active one and draws them from the bottom up.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        private readonly List<GameScreen> _screens = new List<GameScreen>();
        private readonly List<GameScreen> _screensToUpdate = new List<GameScreen>();

        #endregion

        #region Properties

        /// <summary>Batch shared by every screen.</summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>Normal font shared by the screens.</summary>
        public SpriteFont Font { get; set; }

        /// <summary>Large font shared by the screens.</summary>
        public SpriteFont FontLarge { get; set; }

        /// <summary>The input the screens handle.</summary>
        public InputState Input { get; } = new InputState();

        /// <summary>
        /// True (the default): each Update first reads the devices into <see cref="Input"/>;
        /// false: the caller fills Input itself.
        /// </summary>
        public bool ReadInput { get; set; } = true;

        /// <summary>A 1x1 white texture for filled rectangles.</summary>
        internal Texture2D BlankTexture { get; private set; }

        #endregion

        #region Methods

        /// <summary>Creates the manager for the game.</summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>Creates the sprite batch and the blank texture.</summary>
        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            BlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            BlankTexture.SetData(new[] { Color.White });
        }

        /// <summary>
        /// Updates the screens from the top down; a screen is covered under a non-popup one, and
        /// only the first active one gets the input.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (ReadInput)
            {
                Input.Update();
            }

            _screensToUpdate.Clear();
            _screensToUpdate.AddRange(_screens);
            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            for (int i = _screensToUpdate.Count - 1; i >= 0; i--)
            {
                GameScreen screen = _screensToUpdate[i];
                if (!_screens.Contains(screen))
                {
                    continue;
                }

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime, Input);
                        otherScreenHasFocus = true;
                    }

                    coveredByOtherScreen |= !screen.IsPopup;
                }
            }
        }

        /// <summary>Draws the screens that are not hidden, from the bottom up.</summary>
        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < _screens.Count; i++)
            {
                if (_screens[i].ScreenState != ScreenState.Hidden)
                {
                    _screens[i].Draw(gameTime);
                }
            }
        }

        /// <summary>Puts a screen on top, then calls its Initialize and LoadContent.</summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.Reset();

            // A screen re-added while still going off moves to the top rather than appearing twice.
            _screens.Remove(screen);
            _screens.Add(screen);

            screen.Initialize();
            screen.LoadContent();
        }

        /// <summary>Takes a screen off at once and unloads it.</summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (_screens.Remove(screen))
            {
                screen.UnloadContent();
            }
        }

        /// <summary>A copy of the stack, bottom first.</summary>
        public GameScreen[] GetScreens() => _screens.ToArray();

        #endregion
    }
}
