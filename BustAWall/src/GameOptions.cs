/*
 * Serializable game settings whose theme and analogue mode default to the first entry of the
 * shared static lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BustAWall
{
    [Serializable]
    public class GameOptions
    {
        #region Fields

        private string _analogueMode;

        #endregion

        #region Properties

        public static List<string> Themes = new List<string>() { "Space Theme", "Sky Theme", "Retro Theme" };

        public string Theme { get; set; }

        public static List<string> AnalogueModes = new List<string>() { "Normal", "Advanced" };

        public string AnalogueMode
        {
            get { return _analogueMode; }
            set
            {
                // Any value not in AnalogueModes, including null, is replaced with "Normal"; Theme
                // has no such check.
                if (!GameOptions.AnalogueModes.Contains(value))
                {
                    value = GameOptions.AnalogueModes[0];
                }

                _analogueMode = value;
            }
        }

        #endregion

        public GameOptions()
        {
            this.Theme = Themes[0];
            this.AnalogueMode = AnalogueModes[0];
        }
    }
}
