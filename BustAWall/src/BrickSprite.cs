using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteManagement;
using BustAWall.Screens;

namespace BustAWall
{
    /// <summary>
    /// Custom wrapper for <see cref="Brick"/>
    /// </summary>
    public class BrickSprite : IPixelPerfectSprite
    {
        #region Local Data

        protected Brick _brick;
        /// <summary>
        /// Indexed by HitsToClear minus one, so HitsToClear must be 1 to 9 for any brick that is
        /// not Metal; 0 or more than 9 throws IndexOutOfRange.
        /// </summary>
        private static readonly Color[] _tint = {
                                                new Color(255, 128, 128), //Red
                                                new Color(128, 255, 128), //Green
                                                new Color(128, 128, 255), //Blue
                                                new Color(255, 128, 255), //Purple
                                                new Color(255, 255, 128), //Yellow
                                                new Color(255, 194, 129), //Orange
                                                Color.Silver, //Metal
                                                new Color(255, 192, 192), //Extra
                                                new Color(192, 255, 255), //Bonus
                                            };
        #endregion

        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public BrickSprite() : this(BrickType.N)
        { }

        /// <summary>
        /// Construct with a given brick type
        /// </summary>
        public BrickSprite(BrickType brickType)
        {
            _brick = new Brick();
            _brick.BrickType = brickType;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Brick data
        /// </summary>
        public Brick Brick
        {
            get { return _brick; }
            set { 
                // Stores a clone, so later edits to the caller's Brick do not move or change this
                // sprite; read back through the getter, it is the clone.
                _brick = (Brick)value.Clone();
                // Location is only derived here, from the playable area's top-left plus the
                // brick's offset; e.g. Left 40 and X 96 give 136. The Location setter ignores
                // writes.
                _location.X = GameplayScreen.PlayableRect.Left + _brick.X;
                _location.Y = GameplayScreen.PlayableRect.Top + _brick.Y;
            } //End set
        }
        #endregion

        #region IPixelPerfectSprite Members
        /// <summary>
        /// Sprite colour
        /// </summary>
        public Color Tint
        {
            get
            {
                // Metal uses its own texture region and is drawn untinted, so its hit count never
                // reaches the tint table.
                if (this.Brick.BrickType == BrickType.Metal)
                    return Color.White;
                else
                    return _tint[_brick.HitsToClear - 1];
            }
            // The interface requires a setter; tint always comes from brick state, so writes are
            // dropped.
            set { }
        } //End prop

        /// <summary>
        /// If brick is still active
        /// </summary>
        public bool Active
        {
            // Guards against a null brick, so an unset sprite reads as inactive.
            get { return _brick != null && _brick.Active; }
            set { }
        } //End prop

        /// <summary>
        /// Sprite texture
        /// </summary>
        public Texture2D TextureData
        {
            get { return GameplayScreen.GameTexture; }
            set { }
        } //End prop

        /// <summary>
        /// Subrectangle within sprite texture
        /// </summary>
        public Rectangle TextureRect
        {
            get
            {
                // Only Metal, Extra and Bonus have their own regions; every other type shares the
                // standard brick region and differs by tint alone.
                if (this.Brick.BrickType == BrickType.Metal)
                    return GameplayScreen.MetalBrickRect;
                else if (this.Brick.BrickType == BrickType.Extra)
                    return GameplayScreen.ExtraBrickRect;
                else if (this.Brick.BrickType == BrickType.Bonus)
                    return GameplayScreen.BonusBrickRect;
                else
                    return GameplayScreen.BrickRect;
            }
            set { }
        } //End prop

        /// <summary>
        /// Location within game
        /// </summary>
        protected Vector2 _location = Vector2.Zero;
        public Vector2 Location
        {
            get { return _location; }
            set { }
        } //End prop

        /// <summary>
        /// Opaque data for collisions
        /// </summary>
        public bool[,] OpaqueData
        {
            get 
            {
                // Extra bricks reuse the standard mask, so their region must match the standard
                // brick's size for pixel checks to line up.
                if (this.Brick.BrickType == BrickType.Bonus)
                    return GameplayScreen.BonusBrickOpaqueData;
                else if (this.Brick.BrickType == BrickType.Metal)
                    return GameplayScreen.MetalBrickOpaqueData;
                else
                    return GameplayScreen.BrickOpaqueData;

            }
            set { }
        } //End prop

        #endregion
    } //End class
} //End namespace
