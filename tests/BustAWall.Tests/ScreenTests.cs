/*
 * Drives the game's menus and message boxes through the real screen manager with simulated key
 * presses, then checks which screen is on top and what it shows. The background and main menu
 * screens are taken from the game's service container, so every test that uses them gets the same
 * instances. Titles are compared exactly, down to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BustAWall.Screens;
using GameStateManagement;
using HighScoreManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// The game's own screens driven through the real screen manager.
    /// </summary>
    [Collection("Game")]
    public class ScreenTests
    {
        private readonly GameFixture _game;

        public ScreenTests(GameFixture game)
        {
            _game = game;
        }

        private MainMenuScreen ShowMainMenu()
        {
            // The menu is fetched inside Run, then shown above the background screen.
            MainMenuScreen menu = _game.Run(() => (MainMenuScreen)_game.Game.Services.GetService(typeof(MainMenuScreen)));
            _game.Show((BackgroundScreen)_game.Game.Services.GetService(typeof(BackgroundScreen)), menu);
            return menu;
        }

        [Fact]
        public void SelectOnTheTitleScreenLeadsToTheMenuAndTheTrialNag()
        {
            _game.Show(new IntroScreen());

            // The first Enter on the title screen brings up the auto save notice. The second
            // clears it and leaves the main menu in trial mode, with the nag screen on top.
            _game.Press(Keys.Enter);
            _game.Settle();
            MessageBoxScreen notice = Assert.IsType<MessageBoxScreen>(_game.Top);
            Assert.Equal("Auto Save", notice.Title);
            Assert.Contains("uses auto save", notice.Message);

            _game.Press(Keys.Enter);
            _game.Settle();
            Assert.Null(_game.Find<IntroScreen>());
            Assert.NotNull(_game.Find<BackgroundScreen>());
            MainMenuScreen menu = _game.Find<MainMenuScreen>();
            Assert.Contains(menu.MenuEntries, e => e.Text == "Unlock Full Version...");
            Assert.IsType<NagScreen>(_game.Top);
        }

        [Fact]
        public void LiveEntriesShowTheirNotAllowedMessagesForTheLocalProfile()
        {
            string name = HighscoreComponent.NameFromPlayer(PlayerIndex.One);
            foreach (string entry in new[] { "Invite Friend...", "Show Players..." })
            {
                MainMenuScreen menu = ShowMainMenu();
                _game.Choose(menu, entry);
                // Each live entry refused for the local profile shows a title made of the profile
                // name plus " is Not allowed".
                Assert.Equal(name + " is Not allowed", ((MessageBoxScreen)_game.Top).Title);
            }

            _game.Choose(ShowMainMenu(), "Unlock Full Version...");
            Assert.IsType<NagScreen>(_game.Top);
            _game.Press(Keys.Enter);
            _game.Settle();
            // On the unlock path the title capitalises "Allowed", unlike the live entries above,
            // and the assertion keeps that difference.
            Assert.Equal(name + " is Not Allowed", ((MessageBoxScreen)_game.Top).Title);
        }

        [Fact]
        public void StartGameHandsOverThroughTheLoadingScreen()
        {
            _game.Choose(ShowMainMenu(), "Start Game...");
            OptionsScreen options = Assert.IsType<OptionsScreen>(_game.Top);
            Assert.Equal("Start Now!", options.SelectedMenuEntry.Text);

            _game.Press(Keys.Enter);
            // Three seconds of settling give the loading screen time to hand over. Afterwards
            // gameplay is the bottom screen, the menu, loading and background screens are gone,
            // and a "Get Ready!" box sits above it.
            _game.Settle(3);

            GameScreen[] screens = _game.Run(() => _game.Screens.GetScreens());
            Assert.IsType<GameplayScreen>(screens[0]);
            Assert.DoesNotContain(screens, s => s is MainMenuScreen || s is LoadingScreen || s is BackgroundScreen);
            Assert.Contains(screens, s => s is MessageBoxScreen box && box.Message.Contains("Get Ready!"));
        }

        [Fact]
        public void OptionsMenuMovesWrapsAndSavesOnExitBeforeEntrySelected()
        {
            PersistedData data = new PersistedData();
            OptionsScreen options = new OptionsScreen(data, "Options", "Done", false);
            List<string> order = new List<string>();
            // order records the sequence: the last entry's own Selected event, and the screen's
            // EntrySelected together with the control mode current at that moment.
            options.MenuEntries.Last().Selected += (s, e) => order.Add("entry");
            options.EntrySelected += (s, e) => order.Add("menu:" + data.GameOptions.AnalogueMode);
            _game.Show(options);

            // Down goes from 0 to 1. Two Ups go from 1 to 0, then wrap to 2, the last of three
            // entries. The next Down wraps back to 0, and Enter there switches the control mode.
            _game.Press(Keys.Down);
            Assert.Equal(1, options.SelectedEntry);
            _game.Press(Keys.Up);
            _game.Press(Keys.Up);
            Assert.Equal(2, options.SelectedEntry);
            _game.Press(Keys.Down);
            _game.Press(Keys.Enter);
            Assert.Equal("Control Mode: Advanced", options.MenuEntries[0].Text);

            _game.Press(Keys.Up);
            _game.Press(Keys.Enter);
            _game.Settle();
            // On entry 0 the screen event still saw "Normal", so it fires before the toggle. On
            // the last entry its own Selected ran before the screen event, which by then saw
            // "Advanced".
            Assert.Equal(new[] { "menu:Normal", "entry", "menu:Advanced" }, order);
            Assert.Null(_game.Find<OptionsScreen>());
            // Reading player one's data back from the "BustAWall" container shows that leaving the
            // screen saved the new mode.
            using (var container = HighscoreComponent.Global.Storage.OpenContainer("BustAWall"))
            {
                Assert.Equal("Advanced", PersistedData.Load(container, PlayerIndex.One).GameOptions.AnalogueMode);
            }
        }

        [Fact]
        public void MessageBoxesAnswerAcceptCancelAndTime()
        {
            List<string> events = new List<string>();
            Func<string, MessageBoxScreen> box = name =>
            {
                // Only the "timed" box closes itself, after one second and with a single OK
                // button.
                MessageBoxScreen b = name == "timed"
                    ? new MessageBoxScreen("", name, MessageBoxButton.OnlyOk, TimeSpan.FromSeconds(1))
                    : new MessageBoxScreen("", name);
                b.Accepted += (s, e) => events.Add(name + ":accepted");
                b.Cancelled += (s, e) => events.Add(name + ":cancelled");
                b.Closed += (s, e) => events.Add(name + ":closed");
                return b;
            };

            MainMenuScreen menu = ShowMainMenu();
            _game.Show(menu, box("ok"));
            _game.Press(Keys.Enter);
            _game.Show(menu, box("no"));
            _game.Press(Keys.Escape);
            MessageBoxScreen timed = box("timed");
            _game.Show(menu, timed);
            // At 0.8 seconds the timed box is still on top. After 0.6 more (1.4 in all) it has
            // closed, raising Closed without Accepted or Cancelled.
            _game.Settle(0.8);
            Assert.Same(timed, _game.Top);
            _game.Settle(0.6);

            // Enter raises accepted then closed; Escape raises cancelled then closed.
            Assert.Equal(new[] { "ok:accepted", "ok:closed", "no:cancelled", "no:closed", "timed:closed" }, events);
            Assert.IsType<MainMenuScreen>(_game.Top);
        }
    }
}
