	/*
	 * Title screen that fills the background with a box image and shows a pulsing prompt until a
	 * player presses a menu-select button. That press looks up the shared background and main menu
	 * screens from the game's services. It then shows an auto-save notice whose wording depends on
	 * whether the highscore component has a storage device. Only when the notice is accepted are
	 * the background, the main menu and, in trial mode, a nag screen added, after which the intro
	 * removes itself. The prompt's size is measured once in Initialize, and its scale is
	 * recalculated each Update.
	 */
	#region Using Statements
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using Microsoft.Xna.Framework.GamerServices;
	using GameStateManagement;
	using HighScoreManagement;

	#endregion

namespace BustAWall.Screens
{
    class IntroScreen : BackgroundScreen
    {
        Rectangle _screenRect;

        string _message = "PRESS START BUTTON";
        Vector2 _textSize;

        Vector2 _scale;
        float _textScale;

        public IntroScreen() : base("Textures\\GameBox")
        {
            FillMode = BackgroundFillMode.Fill;
        }

        public override void Initialize()
        {
            _screenRect = ScreenManager.Game.GraphicsDevice.Viewport.TitleSafeArea;

            // The measured size is cached so that Draw can centre the text without measuring it
            // every frame; this needs the screen manager's large font to be loaded first.
            _textSize = ScreenManager.FontLarge.MeasureString(_message);

            base.Initialize();
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                BackgroundScreen backScreen = ScreenManager.Game.Services.GetService(typeof(BackgroundScreen)) as BackgroundScreen;

                MainMenuScreen mainMenu = ScreenManager.Game.Services.GetService(typeof(MainMenuScreen)) as MainMenuScreen;

                string message = "";
                if (HighscoreComponent.Global.Storage == null)
                {
                    message = "A Storage Device was not selected.\n\nGame saves and High Score lists\nwill NOT be available without a\nvalid storage device.";
                }
                else
                {
                    message = "This game uses auto save to\nautomatically save game data.\n\nDo not remove the storage device\nwhile playing the game.";
                }

                MessageBoxScreen autoSaveMessage = new MessageBoxScreen("Auto Save", message, MessageBoxButton.Ok, TimeSpan.Zero);
                // The handler uses the player index from the original press, and the screens it
                // adds appear only after the notice is accepted. Nothing here reacts to any other
                // outcome, so the intro stays in place until then.
                autoSaveMessage.Accepted += delegate(object s, PlayerIndexEventArgs e)
                {
                    ScreenManager.AddScreen(backScreen, playerIndex);

                    ScreenManager.AddScreen(mainMenu, playerIndex);

                    if (Guide.IsTrialMode)
                    {
                        ScreenManager.AddScreen(new NagScreen(), playerIndex);
                    }

					ScreenManager.RemoveScreen(this);

                };

                ScreenManager.AddScreen(autoSaveMessage, playerIndex);                    
            }

            base.HandleInput(gameTime, input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While another screen covers this one or has focus, Update returns early, so the
            // pulse stops and the base update is skipped.
            if (coveredByOtherScreen || otherScreenHasFocus)
            {
                return;
            }

            float slowPulse = (float)gameTime.TotalGameTime.TotalMilliseconds * 0.01f;

            // Multiplying total milliseconds by 0.01 gives a sine period of about 628 ms, so the
            // scale swings between 0.9 and 1.1.
            _textScale = 1.0f + (float)Math.Sin(slowPulse) * 0.10f;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.FontLarge;
            Rectangle titleSafeArea = ScreenManager.Game.GraphicsDevice.Viewport.TitleSafeArea;

            spriteBatch.Begin();

            // The text sits 80 pixels below the centre of the title-safe area, and setting the
            // origin to half the cached size keeps it centred there as it scales.
            Vector2 textPosition = new Vector2(titleSafeArea.Center.X, titleSafeArea.Center.Y + 80);

            Vector2 origin = _textSize / 2f;
            _scale.X = _textScale;
            _scale.Y = _textScale;

            TextManager.DrawBorderText(spriteBatch, font, _message, textPosition, Color.Yellow, Color.Black, 4f, 0f, origin, _scale, SpriteEffects.None, 1.0f, 0.9f);

            spriteBatch.End();
        }
    }
}
