/*
 * Shows the control scheme picture inside a fixed-size message box. LoadContent sizes the box from
 * the picture, Draw paints the picture over the box, and UnloadContent releases the picture's
 * content manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace BustAWall.Screens
{
    public class ControlScreen : MessageBoxScreen
    {
        public override void LoadContent()
        {
            // A separate ContentManager loads the picture, so it can be unloaded apart from the
            // game's shared content when the screen goes.
            _content = new ContentManager(ScreenManager.Game.Services);
            _content.RootDirectory = ScreenManager.Game.Content.RootDirectory;
            _pic = _content.Load<Texture2D>("Textures\\ControlScheme");

            this.Font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts\\MainNormal");
            this.Padding = new Vector2(50, 5);
            // The box size is the picture plus padding on both sides; a 400 by 300 picture with
            // padding (50, 5) gives 500 by 310. This padding replaces the one set in the
            // constructor.
            this.SetFixedSize(ScreenManager.Game, _pic.Width + ( (int)this.Padding.X * 2), _pic.Height + ( (int)this.Padding.Y * 2));
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch sb = this.ScreenManager.SpriteBatch;
            // The picture fades in and out with the screen transition through its alpha.
            Color color = new Color(255, 255, 255, this.TransitionAlpha);
            sb.Begin();

            // Drawn after base.Draw so the picture sits on top of the box background.
            sb.Draw(_pic, new Vector2(
                this.BackgroundRectangle.Left + this.Padding.X, 
                this.BackgroundRectangle.Top + this.Padding.Y), color);
            sb.End();
        }

        public override void UnloadContent()
        {
            _content.Unload();
            base.UnloadContent();
        }

        private Texture2D _pic;
        private ContentManager _content;

        public ControlScreen()
            : base("Controls", string.Empty, MessageBoxButton.OkayAndCancel, TimeSpan.Zero)
        {
            this.IsPopup = false;
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(1.0);
            this.Padding = new Vector2(60, 0);
        }
    }
}
