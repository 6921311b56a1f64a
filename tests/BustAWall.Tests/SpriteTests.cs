/*
 * Checks PixelPerfectHelper's opaque masks and collision test on tiny hand-made textures, plus the
 * explosion particle system the game registers as a service. Sprite is a bare IPixelPerfectSprite
 * that only holds what the helper reads. Particles are counted by drawing the system into an
 * offscreen target and counting pixels with nonzero alpha. All graphics work runs inside the
 * fixture's Run.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteManagement;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// Pixel-perfect collision and the particle systems the game registers.
    /// </summary>
    [Collection("Game")]
    public class SpriteTests
    {
        private class Sprite : IPixelPerfectSprite
        {
            public Texture2D TextureData { get; set; }
            public Rectangle TextureRect { get; set; }
            public Vector2 Location { get; set; }
            public bool[,] OpaqueData { get; set; }
            public Color Tint { get; set; }
            public bool Active { get; set; } = true;
        }

        private readonly GameFixture _game;

        public SpriteTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// A 4x2 texture opaque only at (0,0) and (1,0).
        /// </summary>
        private Sprite MakeSprite(float x)
        {
            Texture2D texture = new Texture2D(_game.Game.GraphicsDevice, 4, 2);
            // A new Color array is all zero, alpha included, so every pixel except the first two
            // is fully transparent.
            Color[] pixels = new Color[8];
            pixels[0] = pixels[1] = Color.White;
            texture.SetData(pixels);
            Sprite sprite = new Sprite { TextureData = texture, TextureRect = new Rectangle(0, 0, 4, 2), Location = new Vector2(x, 10) };
            // The mask is computed once here. Changing TextureRect later does not update it, which
            // is why the first test calls GetOpaqueData again.
            sprite.OpaqueData = PixelPerfectHelper.GetOpaqueData(sprite);
            return sprite;
        }

        [Fact]
        public void OpaqueDataFollowsTheAlphaOfTheSpritesRectangle()
        {
            _game.Run(() =>
            {
                Sprite sprite = MakeSprite(0);
                // The mask is indexed [x, y], so i % 4 gives the column and i / 4 the row.
                Assert.Equal(new[] { true, true, false, false, false, false, false, false },
                    Enumerable.Range(0, 8).Select(i => sprite.OpaqueData[i % 4, i / 4]));

                // This rectangle starts at column 1, two wide and one high, so the mask is 2 by 1.
                // Local (0,0) is texture pixel (1,0), which is opaque; local (1,0) is texture
                // pixel (2,0), which is clear.
                sprite.TextureRect = new Rectangle(1, 0, 2, 1);
                bool[,] part = PixelPerfectHelper.GetOpaqueData(sprite);
                Assert.Equal(new[] { 2, 1 }, new[] { part.GetLength(0), part.GetLength(1) });
                Assert.True(part[0, 0]);
                Assert.False(part[1, 0]);
            });
        }

        [Fact]
        public void CollisionNeedsOpaquePixelsOfTwoActiveSpritesOnOneScreenPixel()
        {
            _game.Run(() =>
            {
                // All three sprites sit at y 10. a is opaque at screen x 10 and 11, touching at 11
                // and 12, so they share pixel 11. overlappingClear is opaque at 12 and 13: its
                // bounds overlap a's, but no opaque pixel is shared.
                Sprite a = MakeSprite(10);
                Sprite touching = MakeSprite(11);
                Sprite overlappingClear = MakeSprite(12);

                Assert.True(PixelPerfectHelper.DetectCollision(a, touching));
                Assert.False(PixelPerfectHelper.DetectCollision(a, overlappingClear));
                // An inactive sprite never collides, even where opaque pixels coincide.
                touching.Active = false;
                Assert.False(PixelPerfectHelper.DetectCollision(a, touching));
            });
        }

        [Fact]
        public void ExplosionParticlesLiveThenDieAfterTheirLifetime()
        {
            _game.Run(() =>
            {
                ParticleSystem explosion = (ParticleSystem)_game.Game.Services.GetService(typeof(ExplosionParticleSystem));
                // A two-second update first clears any particles left by earlier use, so the count
                // starts at zero.
                explosion.Update(Frame(2));
                Assert.Equal(0, LitPixels(explosion));

                explosion.AddParticles(new Vector2(400, 300));
                explosion.Update(Frame(0.1));
                Assert.True(LitPixels(explosion) > 0);

                // After 1.2 seconds in all, nothing from the burst is drawn any longer.
                explosion.Update(Frame(1.1));
                Assert.Equal(0, LitPixels(explosion));
            });
        }

        private static GameTime Frame(double seconds)
        {
            return new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(seconds));
        }

        private int LitPixels(ParticleSystem system)
        {
            GraphicsDevice device = _game.Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 800, 600))
            {
                // The target is unbound before GetData reads it back. The using block disposes it.
                device.SetRenderTarget(target);
                // Clearing to transparent means only pixels the particles draw have any alpha.
                device.Clear(Color.Transparent);
                system.Draw(Frame(0));
                device.SetRenderTarget(null);
                Color[] pixels = new Color[800 * 600];
                target.GetData(pixels);
                return pixels.Count(p => p.A > 0);
            }
        }
    }
}
