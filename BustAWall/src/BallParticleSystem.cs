/*
 * Configures a smoke effect whose particles stay where they are emitted, since speed and
 * acceleration ranges are zero. Each effect spawns 60 to 80 puffs that live 0.3 to 1.5 seconds,
 * spin at up to PiOver4 either way, and are drawn additively at draw order 200.
 */
using SpriteManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BustAWall
{
    public class BallParticleSystem : ParticleSystem
    {
        public BallParticleSystem(Game game, int howManyEffects) : base(game, howManyEffects) { }

        protected override void InitializeConstants()
        {
            textureFilename = @"SpriteManagement\smoke";

            minInitialSpeed = 0;
            maxInitialSpeed = 0;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.3f;
            maxLifetime = 1.5f;

            minScale = 0.01f;
            maxScale = 0.1f;

            minNumParticles = 60;
            maxNumParticles = 80;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            spriteBlendMode = BlendState.Additive;

            DrawOrder = 200;
        }
    }
}
