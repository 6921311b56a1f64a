using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteManagement
{
    /// <summary>
    /// A sprite drawn from a region of a texture that can be tested for pixel-perfect collisions.
    /// </summary>
    public interface IPixelPerfectSprite
    {
        /// <summary>
        /// The texture holding the sprite.
        /// </summary>
        Texture2D TextureData { get; set; }

        /// <summary>
        /// The sprite's rectangle within <see cref="TextureData"/>.
        /// </summary>
        Rectangle TextureRect { get; set; }

        /// <summary>
        /// Top-left corner of the sprite on screen.
        /// </summary>
        Vector2 Location { get; set; }

        /// <summary>
        /// Opaque pixels of <see cref="TextureRect"/>, indexed [x, y].
        /// </summary>
        bool[,] OpaqueData { get; set; }

        /// <summary>
        /// Colour the sprite is tinted with.
        /// </summary>
        Color Tint { get; set; }

        /// <summary>
        /// Whether the sprite is in play (drawn and collidable).
        /// </summary>
        bool Active { get; set; }
    }
}
