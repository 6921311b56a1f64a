using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>The buttons of a <see cref="MessageBoxScreen"/>; combinable.</summary>
    [Flags]
    public enum MessageBoxButton
    {
        /// <summary>Enter/A accepts the box.</summary>
        Ok = 1,

        /// <summary>Esc/B cancels the box.</summary>
        Cancel = 2,

        /// <summary>OK and Cancel.</summary>
        OkayAndCancel = Ok | Cancel,

        /// <summary>OK alone: Esc/B does nothing.</summary>
        OnlyOk = Ok,

        /// <summary>Only the accept button is shown, but Esc/B still cancels.</summary>
        AcceptOnly = 4,

        /// <summary>One Close button: Enter/A or Esc/B cancel the box.</summary>
        Close = 8,
    }

    /// <summary>
    /// A box with its title above, its message inside and its buttons below; it can close by
    /// itself after a time.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        #region Fields

        private readonly MessageBoxButton _buttons;
        private readonly TimeSpan _showFor;
        private TimeSpan _shownFor;
        private SpriteFont _font;
        private bool _fixedSize;

        #endregion

        #region Properties

        /// <summary>Title drawn above the box.</summary>
        public string Title { get; set; }

        /// <summary>Text inside the box.</summary>
        public string Message { get; set; }

        /// <summary>Text of the accept button.</summary>
        public string AcceptText { get; set; } = "OK";

        /// <summary>Font of the box; ScreenManager.Font unless set.</summary>
        public SpriteFont Font
        {
            get { return _font ?? ScreenManager.Font; }
            set { _font = value; }
        }

        /// <summary>Space between the box's edge and its content.</summary>
        public Vector2 Padding { get; set; } = new Vector2(32f, 24f);

        /// <summary>The box, centred on the screen.</summary>
        public Rectangle BackgroundRectangle { get; private set; }

        /// <summary>Colour of the text.</summary>
        public Color TextTint { get; } = Color.White;

        /// <summary>Colour of the text's shadow.</summary>
        public Color ShadowTint { get; } = Color.Black;

        /// <summary>Raised when the box is accepted.</summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        /// <summary>Raised when the box is cancelled.</summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        /// <summary>Raised whenever the box closes: accepted, cancelled or timed out.</summary>
        public event EventHandler<PlayerIndexEventArgs> Closed;

        #endregion

        #region Initialization

        /// <summary>A popup box with OK and Cancel.</summary>
        public MessageBoxScreen(string title, string message)
            : this(title, message, MessageBoxButton.OkayAndCancel, TimeSpan.Zero)
        {
        }

        /// <summary>A popup box with the given buttons, closing after showFor unless it is zero.</summary>
        public MessageBoxScreen(string title, string message, MessageBoxButton buttons, TimeSpan showFor)
        {
            Title = title;
            Message = message;
            _buttons = buttons;
            _showFor = showFor;
            IsPopup = true;
            TransitionOnTime = TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>Gives the box a fixed size, centred on the game's viewport.</summary>
        public void SetFixedSize(Game game, int width, int height)
        {
            BackgroundRectangle = Centre(game.GraphicsDevice.Viewport, width, height);
            _fixedSize = true;
        }

        private static Rectangle Centre(Viewport viewport, int width, int height) =>
            new Rectangle((viewport.Width - width) / 2, (viewport.Height - height) / 2, width, height);

        #endregion

        #region Handle Input and Update

        /// <summary>Accepts or cancels the box as its buttons allow.</summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex player;

            if (input.IsMenuSelect(ControllingPlayer, out player))
            {
                if (Has(MessageBoxButton.Ok | MessageBoxButton.AcceptOnly))
                {
                    Close(Accepted, new PlayerIndexEventArgs(player));
                }
                else if (Has(MessageBoxButton.Close))
                {
                    OnCancelled(new PlayerIndexEventArgs(player));
                }
            }
            // Any button but OK lets the box be cancelled.
            else if (input.IsMenuCancel(ControllingPlayer, out player) && Has(~MessageBoxButton.Ok))
            {
                OnCancelled(new PlayerIndexEventArgs(player));
            }
        }

        /// <summary>Raises Cancelled and Closed, then exits.</summary>
        protected void OnCancelled(PlayerIndexEventArgs e) => Close(Cancelled, e);

        /// <summary>Counts the time shown while the box has focus; closes it when time is up.</summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (_showFor > TimeSpan.Zero && !otherScreenHasFocus && !IsExiting
                && (_shownFor += gameTime.ElapsedGameTime) >= _showFor)
            {
                Close(null, new PlayerIndexEventArgs(ControllingPlayer ?? PlayerIndex.One));
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private bool Has(MessageBoxButton buttons) => (_buttons & buttons) != 0;

        private void Close(EventHandler<PlayerIndexEventArgs> handler, PlayerIndexEventArgs e)
        {
            handler?.Invoke(this, e);
            Closed?.Invoke(this, e);
            ExitScreen();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the screen, draws the box (fitted to the message unless fixed) and the texts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteFont font = Font;
            float alpha = TransitionAlpha;
            Color shadow = ShadowTint * alpha;

            if (!_fixedSize)
            {
                Vector2 size = font.MeasureString(Message) + Padding * 2f;
                BackgroundRectangle = Centre(viewport, (int)size.X, (int)size.Y);
            }

            Rectangle box = BackgroundRectangle;
            string buttons = ((Has(MessageBoxButton.Ok | MessageBoxButton.AcceptOnly) ? "Enter/A: " + AcceptText + "     " : "")
                + (Has(MessageBoxButton.Cancel) ? "Esc/B: Cancel" : "")
                + (Has(MessageBoxButton.Close) ? "Enter/Esc: Close" : "")).Trim();
            float titleWidth = font.MeasureString(Title).X;
            float buttonsWidth = font.MeasureString(buttons).X;

            batch.Begin();
            batch.Draw(ScreenManager.BlankTexture, viewport.Bounds, Color.Black * (alpha * 0.5f));
            batch.Draw(ScreenManager.BlankTexture, box, new Color(16, 24, 64) * (alpha * 0.9f));
            TextManager.DrawShadowText(batch, font, Message, new Vector2(box.X, box.Y) + Padding, TextTint * alpha, shadow, 2f);
            TextManager.DrawShadowText(batch, font, Title, new Vector2((int)(box.Center.X - titleWidth / 2), box.Top - font.LineSpacing - 8),
                Color.Gold * alpha, shadow, 2f);
            TextManager.DrawShadowText(batch, font, buttons, new Vector2((int)(box.Center.X - buttonsWidth / 2), box.Bottom + 8),
                TextTint * alpha, shadow, 2f);
            batch.End();
        }

        #endregion
    }
}
