/*
 * Menu for the control mode and theme settings held in a shared persisted data object. The entries
 * are built in the constructor, and each setting entry keeps its pending choice in its tag and
 * cycles through the allowed list when selected. Nothing is written back until the exit entry is
 * chosen. That entry copies both tags into the game options, saves them to the storage device when
 * one is connected, and closes the screen whether or not saving worked.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.Diagnostics;
using GameStateManagement;
using HighScoreManagement;

#endregion

namespace BustAWall.Screens
{
    public class OptionsScreen : MenuScreen
    {
        PersistedData _persistedData;
        string _exitText;
        bool _exitSelected;

        public OptionsScreen(PersistedData persistedData, string title, string exitText, bool exitSelected)
            : base(title)
        {
            _exitSelected = exitSelected;
            _persistedData = persistedData;
            _exitText = exitText;
            // The entries are built here rather than in Initialize so that Initialize can already
            // count them.
            InitMenuItems();
        }

        public override void Initialize()
        {
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            ItemPosition = new Vector2(200, 300);
            TitlePosition = new Vector2(titleSafeArea.Left + titleSafeArea.Width / 2, 220);

            if (_exitSelected)
            {
                // With exitSelected set, the cursor starts on the exit entry, which is created
                // last.
                _selectedEntry = MenuEntries.Count - 1;
            }

            base.Initialize();
        }

        /// <summary>
        /// Fills in the list of menu entries.
        /// </summary>
        void InitMenuItems()
        {
            string controlText = "Control Mode: ";
            MenuEntry controlMode = CreateMenuEntry(controlText + _persistedData.GameOptions.AnalogueMode);
            controlMode.Tag = _persistedData.GameOptions.AnalogueMode;
            controlMode.Selected += delegate
            {
                // The next mode is found from the tag's position in the allowed list, wrapping to
                // the first after the last; with three modes, index 2 becomes 3 and resets to 0. A
                // tag not in the list gives -1, which also steps to 0.
                int index = GameOptions.AnalogueModes.IndexOf(controlMode.Tag.ToString());
                if (++index > GameOptions.AnalogueModes.Count - 1)
                {
                    index = 0;
                }


                controlMode.Tag = GameOptions.AnalogueModes[index];


                controlMode.Text = controlText + controlMode.Tag.ToString();
            };

            string themeText = "Theme: ";
            MenuEntry theme = CreateMenuEntry(themeText + _persistedData.GameOptions.Theme);
            theme.Tag = _persistedData.GameOptions.Theme;
            theme.Selected += delegate
            {
                // Themes cycle with the same wrapping rule as the control mode.
                int index = GameOptions.Themes.IndexOf(theme.Tag.ToString());
                if (++index > GameOptions.Themes.Count - 1)
                {
                    index = 0;
                }


                theme.Tag = GameOptions.Themes[index];


                theme.Text = themeText + theme.Tag.ToString();
            };



            MenuEntry exitOption = CreateMenuEntry(_exitText);
            exitOption.Tag = _exitText;



            exitOption.Selected += delegate
            {
                // Choices made above exist only in the entry tags until this point, where they are
                // copied into the options.
                _persistedData.GameOptions.AnalogueMode = controlMode.Tag.ToString();
                _persistedData.GameOptions.Theme = theme.Tag.ToString();



                StorageDevice storageDevice = HighscoreComponent.Global.Storage;
                // Saving is skipped when there is no device or it has been disconnected. Failures
                // while opening or saving are logged, and the screen still closes.
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    try
                    {
                        using (StorageContainer container = storageDevice.OpenContainer("BustAWall"))
                        {
                            _persistedData.Save(container, ControllingPlayer.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("Unable to create StorageContainer. Settings not saved. " + e.Message);
                    }
                }
                else
                {
                    Trace.WriteLine("No valid storage device");
                }

                ExitScreen();
            };
        }
    }
}
