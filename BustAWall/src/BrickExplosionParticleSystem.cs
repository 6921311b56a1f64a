/*
 * Reuses the base explosion particle system but narrows particle scale to between 0.1 and 0.5,
 * after the base constants are set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteManagement;

namespace BustAWall
{
    public class BrickExplosionParticleSystem : ExplosionParticleSystem
    {
        public BrickExplosionParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        { }

        protected override void InitializeConstants()
        {
            base.InitializeConstants();
            this.minScale = 0.1f;
            this.maxScale = 0.5f;
        }
    }
}
