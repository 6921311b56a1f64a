using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>How <see cref="TextManager.DrawColumns"/> draws its cells.</summary>
    public enum ColumnOption
    {
        /// <summary>Every cell in the given colour.</summary>
        Standard,

        /// <summary>Odd rows in a second colour, for tables.</summary>
        AlternateColors,

        /// <summary>Every cell with a shadow cast down, for text over pictures.</summary>
        Down,
    }

    /// <summary>Text drawing helpers; they draw into a batch the caller has begun.</summary>
    public static class TextManager
    {
        /// <summary>Draws text over a shadow offset down and right by offset pixels.</summary>
        public static void DrawShadowText(SpriteBatch batch, SpriteFont font, string text, Vector2 position,
            Color color, Color shadowColor, float offset)
        {
            batch.DrawString(font, text, position + new Vector2(offset), shadowColor);
            batch.DrawString(font, text, position, color);
        }

        /// <summary>Draws text outlined borderSize pixels wide in borderColor.</summary>
        public static void DrawBorderText(SpriteBatch batch, SpriteFont font, string text, Vector2 position,
            Color color, Color borderColor, float borderSize, float rotation, Vector2 origin, Vector2 scale,
            SpriteEffects effects, float layerDepth, float borderLayerDepth)
        {
            for (int i = 0; i < 9; i++)
            {
                if (i != 4)
                {
                    batch.DrawString(font, text, position + new Vector2(i % 3 - 1, i / 3 - 1) * borderSize, borderColor,
                        rotation, origin, scale, effects, borderLayerDepth);
                }
            }

            batch.DrawString(font, text, position, color, rotation, origin, scale, effects, layerDepth);
        }

        /// <summary>
        /// Draws columns side by side, each array one column read row by row and as wide as its
        /// widest cell, spacing apart. Returns the area covered; a null batch only measures.
        /// </summary>
        public static Rectangle DrawColumns(SpriteBatch batch, SpriteFont font, Vector2 position, Color color,
            ColumnOption option, Vector2 spacing, params string[][] columns)
        {
            Vector2 at = position;
            float height = 0f;

            foreach (string[] column in columns)
            {
                float width = 0f;
                at.Y = position.Y;

                for (int row = 0; row < column.Length; row++)
                {
                    string text = column[row] ?? string.Empty;
                    width = Math.Max(width, font.MeasureString(text).X);
                    Color tint = option == ColumnOption.AlternateColors && row % 2 == 1 ? Color.LightSkyBlue * (color.A / 255f) : color;

                    if (option == ColumnOption.Down)
                    {
                        batch?.DrawString(font, text, at + new Vector2(2f), Color.Black * (color.A / 255f));
                    }

                    batch?.DrawString(font, text, at, tint);
                    at.Y += font.LineSpacing + spacing.Y;
                }

                height = Math.Max(height, at.Y - spacing.Y - position.Y);
                at.X += width + spacing.X;
            }

            return new Rectangle((int)position.X, (int)position.Y, (int)Math.Max(0f, at.X - spacing.X - position.X), (int)height);
        }
    }
}
