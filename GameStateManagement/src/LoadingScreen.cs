using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Takes every screen off, then puts the given screens on once the others are gone.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        private readonly bool _loadingIsSlow;
        private readonly GameScreen[] _screensToLoad;
        private bool _otherScreensAreGone;

        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            _loadingIsSlow = loadingIsSlow;
            _screensToLoad = screensToLoad;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Exits every screen and adds a loading screen that then adds screensToLoad for
        /// controllingPlayer; a slow load shows "Loading..." meanwhile.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer,
            params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad), controllingPlayer);
        }

        /// <summary>
        /// On the update after the one that finds the others gone (so "Loading..." is drawn
        /// once), removes itself and adds the new screens.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (_otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);
                foreach (GameScreen screen in _screensToLoad)
                {
                    ScreenManager.AddScreen(screen, ControllingPlayer);
                }

                // The game should not try to catch up on the time the load took.
                ScreenManager.Game.ResetElapsedTime();
            }

            _otherScreensAreGone = ScreenManager.GetScreens().Length == 1;
        }

        /// <summary>Draws "Loading..." in the middle of the screen when loading is slow.</summary>
        public override void Draw(GameTime gameTime)
        {
            if (_loadingIsSlow)
            {
                SpriteFont font = ScreenManager.Font;
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 position = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString("Loading...")) / 2f;

                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.DrawString(font, "Loading...", position, Color.White * TransitionAlpha);
                ScreenManager.SpriteBatch.End();
            }
        }
    }
}
