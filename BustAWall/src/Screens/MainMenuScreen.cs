/*
 * Builds and runs the main menu. Initialize records the trial state and controlling player, loads
 * saved player data from storage or falls back to defaults, then rebuilds the menu entries. Update
 * calls Initialize again whenever the trial state or controlling player changes, so the entries
 * and data stay current. Most entries push another screen; the start path goes through an options
 * dialog that shares the loaded data before LoadingScreen opens gameplay. Cancelling stops the
 * music, closes the background screen and returns to the intro screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
using HighScoreManagement;
using SpriteManagement;

namespace BustAWall.Screens
{
    public class MainMenuScreen : MenuScreen
    {
        #region Fields

        private Song BgSong { get; set; }
        /// <summary>
        /// _trialMode and _lastPlayerIndex hold the values seen at the last Initialize, so Update
        /// can spot a change.
        /// </summary>
        private bool _trialMode;
        private SignedInGamer _gamer;
        private PlayerIndex _lastPlayerIndex;
        /// <summary>
        /// Starts as defaults and is replaced by LoadUserData; the options and start dialogs are
        /// given this object.
        /// </summary>
        private PersistedData _persistedData = new PersistedData();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("")
        {
            this.ItemPosition = new Vector2(200, 260);
        }

        public override void Initialize()
        {
            // The casts below need ControllingPlayer to be set; a null value throws.
            _trialMode = Guide.IsTrialMode;
            _lastPlayerIndex = (PlayerIndex)this.ControllingPlayer;
            _gamer = Gamer.SignedInGamers[(PlayerIndex)this.ControllingPlayer];
            // Presence is only set when a gamer is signed in on the controlling pad.
            if (_gamer != null) _gamer.Presence.PresenceMode = (GamerPresenceMode)46;

            TryGetStorageContainer();
            InitMenuItems();

            base.Initialize();
        }

        private void TryGetStorageContainer()
        {
            // Reads the shared storage device held by the high score component; a missing or
            // disconnected device goes straight to defaults.
            var device = HighscoreComponent.Global.Storage;
            if (device != null && device.IsConnected)
            {
                try
                {
                    // The container is disposed right after loading. Any failure opening it or
                    // loading from it falls back to LoadUserData(null) and logs the message.
                    using (var container = device.OpenContainer("BustAWall"))
                    {
                        LoadUserData(container);
                    }
                }
                catch (Exception ex)
                {
                    LoadUserData(null);
                    System.Diagnostics.Trace.WriteLine("Unable to get gamer storage. " + ex.Message);
                }
            }
            else
            {
                LoadUserData(null);
            }
        }

        private void LoadUserData(StorageContainer sc)
        {
            PersistedData pd = PersistedData.Load(sc, (PlayerIndex)this.ControllingPlayer);
            // A null result from PersistedData.Load means nothing usable was found, so fresh
            // defaults are used.
            if (pd == null) pd = new PersistedData();

            _persistedData = pd;
        }

        private void InitMenuItems()
        {
            // Clearing first lets Initialize run again without duplicating entries, and the
            // selection goes back to the first item.
            this.MenuEntries.Clear();

            this.SelectedEntry = 0;
            this.CreateMenuEntry("Start Game...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                string startText = "Start Now!";
                OptionsScreen dlg = new OptionsScreen(_persistedData, "Start Game", startText, true);
                dlg.EntrySelected += delegate(object s1, PlayerIndexEventArgs e1)
                {
                    // Only the entry tagged with the start text launches a game; other selections
                    // in the dialog do nothing here.
                    if (dlg.SelectedMenuEntry.Tag.ToString() == startText)
                    {
                        // _persistedData.GameOptions is read at the moment the start entry is
                        // chosen, not when the menu was built.
                        GameplayScreen gp = new GameplayScreen(_persistedData.GameOptions);
                        LoadingScreen.Load(ScreenManager, true, (PlayerIndex)this.ControllingPlayer, gp);
                    }
                };

                ScreenManager.AddScreen(dlg, (PlayerIndex)this.ControllingPlayer);
            };

            // The high scores entry appears only when a storage device exists. Trial mode is
            // checked again at selection time, so a purchase takes effect at once.
            if (HighscoreComponent.Global.Storage != null)
            {
                this.CreateMenuEntry("High Scores...").Selected += delegate(object s, PlayerIndexEventArgs e)
                {
                    if (!Guide.IsTrialMode)
                    {
                        ShowHighScores(e.PlayerIndex);
                    }
                    else ShowUnlockScreen("High Scores in Full Version", e.PlayerIndex);
                };
            }

            this.CreateMenuEntry("Controls...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                ScreenManager.AddScreen(new ControlScreen(), e.PlayerIndex);
            };

            this.CreateMenuEntry("Options...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                OptionsScreen dlg = new OptionsScreen(_persistedData, "Options", "Done", false);
                dlg.EntrySelected += delegate(object s1, PlayerIndexEventArgs e1)
                {
                    if (dlg.SelectedMenuEntry.Text == "Done")
                    {
                        ;
                    }
                };

                ScreenManager.AddScreen(dlg, e.PlayerIndex);
            };

            this.CreateMenuEntry("Invite Friend...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];
                // Inviting and showing players both require a signed-in gamer whose communication
                // privilege is not Blocked; otherwise a dialog explains why.
                if (gamer !=null && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    Guide.ShowGameInvite(e.PlayerIndex, null);
                }
                else
                {
                    ShowCommsPrivilegesDialog(e.PlayerIndex);
                }
            };

            this.CreateMenuEntry("Show Players...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];
                if (gamer != null && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    Guide.ShowPlayers(e.PlayerIndex);
                }
                else
                {
                    ShowCommsPrivilegesDialog(e.PlayerIndex);
                }
            };

            this.CreateMenuEntry("Credits...").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
            };

            // The unlock entry exists only while in trial mode; Update rebuilds the menu when that
            // changes, which removes it.
            if (_trialMode)
            {
                this.CreateMenuEntry("Unlock Full Version...").Selected += delegate(object s, PlayerIndexEventArgs e)
                {
                    ShowUnlockScreen("Unlock Full Game", e.PlayerIndex);
                };
            }

            this.CreateMenuEntry("Exit Game").Selected += delegate(object s, PlayerIndexEventArgs e)
            {
                MessageBoxScreen confirm = new MessageBoxScreen("Exit the game?", "Are you sure you want to\nexit the game?");
                // The game exits only if the confirmation box is accepted.
                confirm.Accepted += delegate(object s1, PlayerIndexEventArgs e1)
                {
                    ScreenManager.Game.Exit();
                };
                ScreenManager.AddScreen(confirm, e.PlayerIndex);
            };
        }

        #endregion

        #region Handle Input

        private void ShowUnlockScreen(string title, PlayerIndex playerIndex)
        {
            var nag = new NagScreen();
            nag.Title = title;
            // Accepting the nag screen runs its own UnlockGame handler, which either opens the
            // marketplace or says why it can't.
            nag.Accepted += new EventHandler<PlayerIndexEventArgs>(nag.UnlockGame);
            nag.AcceptText = "Unlock Game...";
            this.ScreenManager.AddScreen(nag, playerIndex);
        }

        private void ShowNagScreen(PlayerIndex playerIndex)
        {
            this.ScreenManager.AddScreen(new NagScreen(), playerIndex);
        }

        private void ShowCommsPrivilegesDialog(PlayerIndex playerIndex)
        {
            string message = "Sorry you need to be\nsigned in and have\ncommunication privileges\nto access this feature.";

            this.ScreenManager.AddScreen(new MessageBoxScreen(HighscoreComponent.NameFromPlayer(playerIndex) + " is Not allowed", message), playerIndex);
        }

        private void ShowHighScores(PlayerIndex playerIndex)
        {
            this.ScreenManager.AddScreen(new HighScoreScreen(), playerIndex);
        }

        public override void LoadContent()
        {
            BgSong = ScreenManager.Game.Content.Load<Song>("Music\\StyleFunk");

            // Music starts each time this screen's content loads.
            MediaPlayer.Play(BgSong);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // A change in trial state, such as after buying the game, or a change in controlling
            // player rebuilds the menu and reloads saved data.
            if (_trialMode != Guide.IsTrialMode)
            {
                this.Initialize();
            }

            if (this.ControllingPlayer != _lastPlayerIndex)
            {
                this.Initialize();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);

            MediaPlayer.Stop();
            // The background screen is found through the game's service registry. It is closed
            // along with this menu before the intro screen is added with no controlling player.
            BackgroundScreen bs = ScreenManager.Game.Services.GetService(typeof(BackgroundScreen)) as BackgroundScreen;
            bs.ExitScreen();
            this.ScreenManager.AddScreen(new IntroScreen(), null);
        }
        #endregion
    }
}
