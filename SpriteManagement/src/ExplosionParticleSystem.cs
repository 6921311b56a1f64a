using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteManagement
{
    /// <summary>
    /// A fast, bright, short burst drawn with additive blending.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Creates the system with a pool for <paramref name="howManyEffects"/> explosions at once.
        /// </summary>
        public ExplosionParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        /// <summary>
        /// Sets the explosion's texture, blend state and bounds.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = @"SpriteManagement\explosion";

            minInitialSpeed = 40;
            maxInitialSpeed = 500;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.3f;
            maxScale = 1.0f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            spriteBlendMode = BlendState.Additive;
        }
    }
}
