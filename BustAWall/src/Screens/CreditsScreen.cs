/*
 * Builds a credits box of three text columns (role labels, a colon separator column and names) at
 * a fixed 1000 by 480 size, then draws one extra shadowed line under the columns. Initialize
 * configures the size and columns before handing off to the base setup, and Draw renders the base
 * box before adding its own text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace BustAWall.Screens
{
    /// <summary>
    /// See game credits
    /// </summary>
    public class CreditsScreen : ColumnBoxScreen
    {
        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public CreditsScreen()
            : base("Bust A Wall Credits", MessageBoxButton.Close, TimeSpan.Zero, false)
        { }
        #endregion

        #region Methods

        /// <summary>
        /// Setup menu
        /// </summary>
        public override void Initialize()
        {
            // Each of the three column arrays holds seven entries.
            string[] c0Text = {
                                "Produced by",
                                "Programmed by",
                                "Music by",
                                "Sound by",
                                "2d Artwork",
                                "2d Artwork",
                                "Gameplay Advisor",
                              };

            string[] c1Text = {
                                ":",
                                ":",
                                ":",
                                ":",
                                ":",
                                ":",
                                ":",
                              };


            string[] c2Text = {
                                "Sam Porter",
                                "Sam Porter",
                                "Alex Reed",
                                "Sam Porter",
                                "Jordan Hale",
                                "Sam Porter",
                                "Chris Lane",
                              };

            // Size and columns are set before base.Initialize, so the base setup runs with them
            // already in place.
            SetFixedSize(this.ScreenManager.Game, 1000, 480);
            SetColumns(ColumnOption.Standard, new Vector2(20f, 10f), c0Text, c1Text, c2Text);
            base.Initialize();
        }

        public override void Draw(GameTime gameTime)
        {
            // The base box is drawn first, so the extra line below ends up on top of it.
            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;
            batch.Begin();

            Vector2 location;
            // Left-aligned with the column area and 50 pixels below its bottom edge; for example,
            // a bottom of 400 puts the text at y 450.
            location = new Vector2(ColumnsRectangle.Left, ColumnsRectangle.Bottom + 50);

            // Uses the base screen's text and shadow tints to match the column text.
            GameStateManagement.TextManager.DrawShadowText(batch, ScreenManager.Font, "www.studio.example",
                location, base.TextTint, base.ShadowTint, 2f);

            batch.End();
                 
        }
        #endregion
    }
}
