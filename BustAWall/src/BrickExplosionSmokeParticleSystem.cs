using Microsoft.Xna.Framework;
using SpriteManagement;

namespace BustAWall
{
    /// <summary>
    /// Smoke effect for explosions
    /// </summary>
    public class BrickExplosionSmokeParticleSystem : ExplosionSmokeParticleSystem
    {
        #region Construction

        /// <summary>
        /// Standard CTOR
        /// </summary>
        public BrickExplosionSmokeParticleSystem(Game game,
            int howManyEffects) : base (game, howManyEffects)
        { }

        protected override void InitializeConstants()
        {
            // The base values are set first, so the lines below replace only speed and scale and
            // keep the rest.
            base.InitializeConstants();

            // Set the values that will be used when generating particles
            minInitialSpeed = 20;
            // Speed is between 20 and 100 and scale between 0.1 and 0.4, giving smaller puffs
            // scaled to the size of a brick.
            maxInitialSpeed = 100;
            minScale = 0.1f;
            maxScale = 0.4f;
        } //End func
        #endregion

    } //End class
} //End namespace
