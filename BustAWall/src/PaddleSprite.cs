using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteManagement;
using BustAWall.Screens;

namespace BustAWall
{
    /// <summary>
    /// Sprite wrapper for paddle data
    /// </summary>
    public class PaddleSprite : IPixelPerfectSprite
    {  
        #region IPixelPerfectSprite Members

        /// <summary>
        /// Paddle texture
        /// </summary>
        public Texture2D TextureData
        {
            get { return GameplayScreen.GameTexture; }
            set { }
        } //End prop

        /// <summary>
        /// Source rectangle on texture
        /// </summary>
        public Rectangle TextureRect
        {
            get { return GameplayScreen.PaddleRect; }
            set { }
        } //End prop

        /// <summary>
        /// Paddle location
        /// </summary>
        private Vector2 _location = Vector2.Zero;
        /// <summary>
        /// The one settable member; the rest are fixed by the shared game texture and always return
        /// the same value.
        /// </summary>
        public Vector2 Location
        {
            get { return _location; }
            set { _location = value; }
        } //End prop

        /// <summary>
        /// Sprite pixel map for collision detection
        /// </summary>
        public bool[,] OpaqueData
        {
            // The mask has to match PaddleRect pixel for pixel, since both come from the same
            // shared region.
            get { return GameplayScreen.PaddleOpaqueData; }
            set { }
        } //End prop

        /// <summary>
        /// Sprite tinting (none)
        /// </summary>
        public Color Tint
        {
            get { return Color.White; }
            set { }
        } //End prop

        /// <summary>
        /// If it is kinesthetically active!
        /// </summary>
        public bool Active
        {
            // The paddle never leaves play, so collision checks always include it.
            get { return true; } //Always
            set { }
        } //End prop
        #endregion
           
    } //End paddle
} //End namespace
