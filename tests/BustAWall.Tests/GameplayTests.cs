/*
 * Drives a live gameplay screen to check three things: paddle control, the continue-then-restart
 * path after game over, and high score saving on leaving. Private sprite fields are read by
 * reflection, so renaming _spritePaddle or _spriteBall breaks these tests. Paddle input goes
 * straight into the screen's HandleInput. Menus and message boxes are answered with the fixture's
 * key presses.
 */
using System;
using System.Linq;
using System.Reflection;
using BustAWall.Screens;
using GameStateManagement;
using HighScoreManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// Play: the paddle under the stick, starting over after the last continue, and the score kept
    /// on leaving.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        private readonly GameFixture _game;

        public GameplayTests(GameFixture game)
        {
            _game = game;
        }

        private GameplayScreen StartGame(string controlMode)
        {
            GameplayScreen gameplay = new GameplayScreen(new GameOptions { AnalogueMode = controlMode });
            _game.Show(gameplay);
            return gameplay;
        }

        /// <summary>
        /// Hands the screen one frame of input of its own, as the manager does for the top screen.
        /// </summary>
        private void Input(GameplayScreen gameplay, GamePadState pad, params Keys[] keys)
        {
            // Only slot 0 is filled, so the screen sees this input as player one's pad and
            // keyboard.
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = pad;
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            // The frame reports 0.1 seconds elapsed. The normal-mode check depends on it: a full
            // right stick must move the paddle 40 to 50 pixels in that one frame.
            _game.Run(() => gameplay.HandleInput(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1)), input));
        }

        private float PaddleX(GameplayScreen gameplay)
        {
            // GetField returns null if the field is renamed, and the GetValue call then throws.
            object paddle = typeof(GameplayScreen).GetField("_spritePaddle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gameplay);
            return ((PaddleSprite)paddle).Location.X;
        }

        private static GamePadState Stick(float x)
        {
            return new GamePadState(new Vector2(x, 0), Vector2.Zero, 0, 0, new Buttons[0]);
        }

        [Fact]
        public void TheStickMovesThePaddleInBothControlModes()
        {
            GameplayScreen normal = StartGame("Normal");
            float start = PaddleX(normal);
            Input(normal, Stick(1));
            Assert.InRange(PaddleX(normal) - start, 40, 50);

            GameplayScreen advanced = StartGame("Advanced");
            Input(advanced, Stick(0.5f));
            // Advanced mode sets the position from the stick instead of adding to it. With stick
            // 0.5 the expected X is 480 - 49 + 0.5 * 351 = 606.5, whatever the paddle's earlier
            // position. The comparison is exact float equality.
            Assert.Equal(480 - 49 + 0.5f * (400 - 49), PaddleX(advanced));
        }

        /// <summary>
        /// The title of the topmost message box that is not closing, or null under another screen.
        /// </summary>
        private string TopBox()
        {
            // Run hands back the lambda's value. Exiting screens are skipped so a box that is
            // fading out does not count. The as-cast yields null when the top screen is not a
            // message box.
            return _game.Run(() => (_game.Screens.GetScreens().LastOrDefault(s => !s.IsExiting) as MessageBoxScreen)?.Title);
        }

        [Fact]
        public void StartingOverAfterTheLastContinueRaisesTheFirstStageAgain()
        {
            GameplayScreen gameplay = StartGame("Normal");
            BallSprite ball = (BallSprite)typeof(GameplayScreen).GetField("_spriteBall", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gameplay);
            _game.Settle();

            // The ball is lost on the last life twice: the first game over spends the continue,
            // the second starts the game over.
            foreach (string title in new[] { "Game Over - Continue?", "Game Over" })
            {
                // Setting one life and moving the ball to (100, 700) makes the screen lose the
                // ball on its last life.
                _game.Run(() => { gameplay.Lives = 1; ball.SetLocation(100, 700); });
                string top;
                // Presses keys until the wanted box is on top, capped at 20 presses so a changed
                // flow fails instead of hanging. A "Congratulations!!" box is dismissed with
                // Escape; anything else, including no box, gets Enter.
                for (int i = 0; i < 20 && (top = TopBox()) != title; i++)
                {
                    _game.Press(top == "Congratulations!!" ? Keys.Escape : Keys.Enter);
                }
                // Enter answers the game over box. The first pass takes the continue; the second
                // starts the game over.
                _game.Press(Keys.Enter);
            }
            _game.Settle();

            Assert.Equal("Stage: 1", TopBox());
            Assert.Equal(1, gameplay.Continues);
        }

        [Fact]
        public void LeavingAFullGameKeepsTheScoreInBothTables()
        {
            // Trial mode is switched off for this test and switched back on in finally. The title
            // screen test expects the trial menu entry and nag.
            Guide.SimulateTrialMode = false;
            try
            {
                GameplayScreen gameplay = StartGame("Normal");
                _game.Run(() => gameplay.Score = 4321);
                // Escape is sent as direct input. One Step lets the pause box appear before its
                // title is checked.
                Input(gameplay, default(GamePadState), Keys.Escape);
                _game.Step();
                Assert.Equal("Game Paused", ((MessageBoxScreen)_game.Top).Title);
                // Two Enter presses take the pause box through to leaving the game. The score 4321
                // then brings the congratulations box.
                _game.Press(Keys.Enter);
                _game.Press(Keys.Enter);
                _game.Settle();
                Assert.Equal("Congratulations!!", ((MessageBoxScreen)_game.Top).Title);
                _game.Press(Keys.Enter);
                _game.Settle();

                MainMenuScreen menu = Assert.IsType<MainMenuScreen>(_game.Top);
                // From the high score screen, Enter opens the per-player records table, whose
                // title ends in "'s High Score Records".
                _game.Choose(menu, "High Scores...");
                Assert.IsType<HighScoreScreen>(_game.Top);
                _game.Press(Keys.Enter);
                _game.Settle();
                Assert.EndsWith("'s High Score Records", ((ColumnBoxScreen)_game.Top).Title);

                Highscore[] scores = new Highscore[10];
                // GetHighscores returns how many slots it filled, so only that many entries are
                // searched. Player one's table stores the control mode as the message; the world
                // table is checked for the score alone.
                int count = HighscoreComponent.Global.GetHighscores(scores, PlayerIndex.One);
                Assert.Contains(scores.Take(count), s => s.Score == 4321 && s.Message == "Normal");
                count = HighscoreComponent.Global.GetHighscores(scores);
                Assert.Contains(scores.Take(count), s => s.Score == 4321);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
