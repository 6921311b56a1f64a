using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// One line of a <see cref="MenuScreen"/>.
    /// </summary>
    public class MenuEntry
    {
        /// <summary>Creates an entry with its text and tag.</summary>
        internal MenuEntry(string text, object tag)
        {
            Text = text;
            Tag = tag;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>Any value the caller attaches to the entry.</summary>
        public object Tag { get; set; }

        /// <summary>Raised when the entry is chosen.</summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>Raises <see cref="Selected"/>.</summary>
        internal void OnSelected(PlayerIndex playerIndex)
        {
            Selected?.Invoke(this, new PlayerIndexEventArgs(playerIndex));
        }
    }
}
