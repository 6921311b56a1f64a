using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// A message box showing columns of text, centred across the top of the box.
    /// </summary>
    public class ColumnBoxScreen : MessageBoxScreen
    {
        private ColumnOption _option;
        private Vector2 _spacing;
        private string[][] _columns = new string[0][];

        /// <summary>
        /// A box with the given title and buttons, closing after showFor unless it is zero;
        /// isPopup false covers the screens under it.
        /// </summary>
        public ColumnBoxScreen(string title, MessageBoxButton buttons, TimeSpan showFor, bool isPopup)
            : base(title, string.Empty, buttons, showFor)
        {
            IsPopup = isPopup;
        }

        /// <summary>Where the columns were last drawn.</summary>
        public Rectangle ColumnsRectangle { get; private set; }

        /// <summary>Sets the columns, each array one column read row by row.</summary>
        public void SetColumns(ColumnOption option, Vector2 spacing, params string[][] columns)
        {
            _option = option;
            _spacing = spacing;
            _columns = columns;
        }

        /// <summary>Draws the box, then the columns in it.</summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Rectangle box = BackgroundRectangle;
            int width = TextManager.DrawColumns(null, Font, Vector2.Zero, TextTint, _option, _spacing, _columns).Width;
            Vector2 position = new Vector2(box.Center.X - width / 2, box.Top + (int)Padding.Y);

            ScreenManager.SpriteBatch.Begin();
            ColumnsRectangle = TextManager.DrawColumns(ScreenManager.SpriteBatch, Font, position, TextTint * TransitionAlpha,
                _option, _spacing, _columns);
            ScreenManager.SpriteBatch.End();
        }
    }
}
