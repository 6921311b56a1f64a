using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// A titled list of entries: up and down move (wrapping), select chooses, cancel exits.
    /// </summary>
    public class MenuScreen : GameScreen
    {
        #region Fields

        private readonly string _title;

        /// <summary>Index of the selected entry.</summary>
        protected int _selectedEntry;

        #endregion

        #region Properties

        /// <summary>The entries, top first.</summary>
        public List<MenuEntry> MenuEntries { get; } = new List<MenuEntry>();

        /// <summary>Index of the selected entry.</summary>
        public int SelectedEntry
        {
            get { return _selectedEntry; }
            set { _selectedEntry = value; }
        }

        /// <summary>The selected entry.</summary>
        public MenuEntry SelectedMenuEntry => MenuEntries[_selectedEntry];

        /// <summary>Top left of the first entry.</summary>
        public Vector2 ItemPosition { get; set; } = new Vector2(200, 260);

        /// <summary>Centre of the title.</summary>
        public Vector2 TitlePosition { get; set; } = new Vector2(640, 180);

        /// <summary>Raised after the chosen entry's own Selected event.</summary>
        public event EventHandler<PlayerIndexEventArgs> EntrySelected;

        #endregion

        #region Methods

        /// <summary>Creates a menu with the given title.</summary>
        public MenuScreen(string title)
        {
            _title = title;
            TransitionOnTime = TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>Adds an entry and returns it.</summary>
        public MenuEntry CreateMenuEntry(string text) => CreateMenuEntry(text, null);

        /// <summary>Adds an entry with a tag and returns it.</summary>
        public MenuEntry CreateMenuEntry(string text, object tag)
        {
            MenuEntry entry = new MenuEntry(text, tag);
            MenuEntries.Add(entry);
            return entry;
        }

        /// <summary>Moves the selection, chooses the entry or cancels.</summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex player;

            if (input.IsMenuUp(ControllingPlayer) && --_selectedEntry < 0)
            {
                _selectedEntry = MenuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer) && ++_selectedEntry >= MenuEntries.Count)
            {
                _selectedEntry = 0;
            }

            if (input.IsMenuSelect(ControllingPlayer, out player))
            {
                OnSelectEntry(_selectedEntry, player);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                OnCancel(player);
            }
        }

        /// <summary>Raises the entry's Selected, then <see cref="EntrySelected"/>.</summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            MenuEntries[entryIndex].OnSelected(playerIndex);
            EntrySelected?.Invoke(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>Exits the screen.</summary>
        protected virtual void OnCancel(PlayerIndex playerIndex) => ExitScreen();

        /// <summary>
        /// Draws the title and the entries, the selected one in yellow, sliding in and fading
        /// with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            float alpha = TransitionAlpha;
            Vector2 slide = new Vector2(TransitionPosition * TransitionPosition * 256f, 0f);
            Vector2 position = ItemPosition + slide;
            Color shadow = Color.Black * alpha;

            batch.Begin();
            TextManager.DrawShadowText(batch, font, _title, TitlePosition - font.MeasureString(_title) / 2f - slide,
                Color.Gold * alpha, shadow, 2f);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                Color color = i == _selectedEntry ? Color.Yellow : Color.White;
                TextManager.DrawShadowText(batch, font, MenuEntries[i].Text, position, color * alpha, shadow, 2f);
                position.Y += font.LineSpacing * 1.25f;
            }

            batch.End();
        }

        #endregion
    }
}
