using Microsoft.Xna.Framework;

namespace SpriteManagement
{
    /// <summary>
    /// Builds opaque-pixel maps and tests sprites for pixel-perfect collisions.
    /// </summary>
    public static class PixelPerfectHelper
    {
        /// <summary>
        /// Returns a map the size of the sprite's <see cref="IPixelPerfectSprite.TextureRect"/>,
        /// indexed [x, y], true where that texture pixel is not fully transparent.
        /// </summary>
        public static bool[,] GetOpaqueData(IPixelPerfectSprite sprite)
        {
            Rectangle rect = sprite.TextureRect;
            Color[] colors = new Color[rect.Width * rect.Height];
            sprite.TextureData.GetData(0, rect, colors, 0, colors.Length);

            bool[,] opaque = new bool[rect.Width, rect.Height];
            for (int y = 0; y < rect.Height; y++)
            {
                for (int x = 0; x < rect.Width; x++)
                {
                    opaque[x, y] = colors[x + y * rect.Width].A != 0;
                }
            }
            return opaque;
        }

        /// <summary>
        /// True when both sprites are active and an opaque pixel of each falls on the same
        /// screen pixel.
        /// </summary>
        public static bool DetectCollision(IPixelPerfectSprite a, IPixelPerfectSprite b)
        {
            if (!a.Active || !b.Active)
            {
                return false;
            }

            Rectangle rectA = ScreenRect(a);
            Rectangle rectB = ScreenRect(b);
            Rectangle overlap = Rectangle.Intersect(rectA, rectB);
            bool[,] opaqueA = a.OpaqueData;
            bool[,] opaqueB = b.OpaqueData;

            for (int y = overlap.Top; y < overlap.Bottom; y++)
            {
                for (int x = overlap.Left; x < overlap.Right; x++)
                {
                    if (opaqueA[x - rectA.X, y - rectA.Y] && opaqueB[x - rectB.X, y - rectB.Y])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static Rectangle ScreenRect(IPixelPerfectSprite sprite)
        {
            return new Rectangle((int)sprite.Location.X, (int)sprite.Location.Y,
                sprite.TextureRect.Width, sprite.TextureRect.Height);
        }
    }
}
