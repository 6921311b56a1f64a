/*
 * Menu screen that lets a player view either their own high score table or the shared one.
 * Choosing an entry dispatches on the entry's tag and asks the global highscore component for up
 * to ten scores. Those scores are turned into five parallel text columns with a header row, and a
 * column message box showing them is pushed for the player who made the choice.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
using HighScoreManagement;

#endregion

namespace BustAWall.Screens
{
    class HighScoreScreen : MenuScreen
    {
        public HighScoreScreen()
            : base("High Scores")
        {
        }

        public override void Initialize()
        {
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            ItemPosition = new Vector2(200, 300);
            TitlePosition = new Vector2(titleSafeArea.Left + titleSafeArea.Width / 2, 220);

            InitMenuItems();

            base.Initialize();
        }

        void InitMenuItems()
        {
            CreateMenuEntry("View Personal Records...", "Personal");
            CreateMenuEntry("View World Records...", "World");
            CreateMenuEntry("Back", "Back");
        }

        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            base.OnSelectEntry(entryIndex, playerIndex);

            // Dispatch uses the tag given when the entry was created, so the menu text can change
            // without touching this switch.
            switch (SelectedMenuEntry.Tag.ToString())
            {
                case "Personal":
                    ShowHighScores(true, playerIndex);
                    break;
                case "World":
                    ShowHighScores(false, playerIndex);
                    break;
                case "Back":
                    ExitScreen();
                    break;
            }
        }

        void ShowHighScores(bool local, PlayerIndex playerIndex)
        {
            // At most ten scores are requested. The return value says how many slots were filled,
            // and only those slots are read below.
            Highscore[] highscores = new Highscore[10];
            int foundCount = 0;

            // Ask the highscore component to fill the array with the top scores.
            if (local)
            {
                foundCount = HighscoreComponent.Global.GetHighscores(highscores, playerIndex);
            }
            else
            {
                foundCount = HighscoreComponent.Global.GetHighscores(highscores);
            }

            // Next fill the string arrays containing the ranks, names, scores, modes and dates.
            string[] ranks = new string[foundCount + 1];
            // Each column has one slot per found score plus index 0 for its heading, so score i
            // lands in row i + 1. With three scores each array has four entries, and with none
            // only the headings show.
            ranks[0] = "Pos";
            string[] names = new string[foundCount + 1];
            names[0] = "Player";
            string[] scores = new string[foundCount + 1];
            scores[0] = "Score";
            string[] scoreMode = new string[foundCount + 1];
            scoreMode[0] = "Mode";
            string[] date = new string[foundCount + 1];
            date[0] = "Date";

            for (int i = 0; i < foundCount; i++)
            {
                Highscore highscore = highscores[i];

                ranks[i + 1] = (i + 1).ToString();
                names[i + 1] = highscore.Gamer;
                // Scores are padded to four digits, so 42 shows as 0042, while larger scores show
                // in full.
                scores[i + 1] = highscore.Score.ToString("0000");
                scoreMode[i + 1] = highscore.Message;
                date[i + 1] = highscore.When.ToShortDateString();
            }

            // Build the text message and show the popup.
            string name = HighscoreComponent.NameFromPlayer(playerIndex);

            ColumnBoxScreen messageBox = new ColumnBoxScreen(string.Empty, MessageBoxButton.Ok | MessageBoxButton.Cancel, TimeSpan.Zero, false);
            // The personal title uses the name the highscore component gives for the controller
            // that made the choice.
            messageBox.Title = local ? name + @"'s High Score Records" : @"World Score Records";

            messageBox.Padding = new Vector2(32f, 32f);
            messageBox.SetFixedSize(ScreenManager.Game, 1024, 476);

            // All five arrays share the same length, which keeps each row's cells aligned across
            // the columns.
            messageBox.SetColumns(ColumnOption.AlternateColors, new Vector2(20f, 10f), ranks, names, scores, scoreMode, date);

            ScreenManager.AddScreen(messageBox, playerIndex);
        }
    }
}
