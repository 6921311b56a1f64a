using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteManagement
{
    /// <summary>
    /// A slow, long-lived, slowing cloud of smoke drawn with alpha blending.
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Creates the system with a pool for <paramref name="howManyEffects"/> clouds at once.
        /// </summary>
        public ExplosionSmokeParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        /// <summary>
        /// Sets the smoke's texture, blend state and bounds.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = @"SpriteManagement\smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 200;

            minAcceleration = -50;
            maxAcceleration = -10;

            minLifetime = 5.0f;
            maxLifetime = 7.0f;

            minScale = 0.5f;
            maxScale = 1.0f;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            spriteBlendMode = BlendState.AlphaBlend;
        }
    }
}
