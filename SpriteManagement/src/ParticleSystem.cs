using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteManagement
{
    /// <summary>
    /// A pool of textured particles started in bursts by <see cref="AddParticles"/>. Subclasses
    /// set the bounds each new particle is drawn from in <see cref="InitializeConstants"/>.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Particle

        private class Particle
        {
            public Vector2 Position;
            public Vector2 Direction;
            public float Speed;
            public float Acceleration;
            public float Rotation;
            public float RotationSpeed;
            public float Scale;
            public float Lifetime;
            public float TimeSinceStart;

            public bool Live
            {
                get { return TimeSinceStart < Lifetime; }
            }
        }

        #endregion

        #region Fields

        private static readonly Random _random = new Random();

        private readonly Particle[] _particles;
        private readonly Queue<Particle> _freeParticles;
        private Texture2D _texture;
        private Vector2 _origin;
        private SpriteBatch _spriteBatch;

        /// <summary>Content asset name of the particle texture.</summary>
        protected string textureFilename;

        /// <summary>Bounds of a particle's initial speed, in pixels per second.</summary>
        protected float minInitialSpeed, maxInitialSpeed;

        /// <summary>Bounds of a particle's acceleration along its direction (negative slows it).</summary>
        protected float minAcceleration, maxAcceleration;

        /// <summary>Bounds of a particle's lifetime, in seconds.</summary>
        protected float minLifetime, maxLifetime;

        /// <summary>Bounds of a particle's scale.</summary>
        protected float minScale, maxScale;

        /// <summary>Bounds of how many particles one effect starts.</summary>
        protected int minNumParticles, maxNumParticles;

        /// <summary>Bounds of a particle's spin, in radians per second.</summary>
        protected float minRotationSpeed, maxRotationSpeed;

        /// <summary>Blend state the particles are drawn with.</summary>
        protected BlendState spriteBlendMode = BlendState.AlphaBlend;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the system with a pool for <paramref name="howManyEffects"/> effects at once.
        /// </summary>
        protected ParticleSystem(Game game, int howManyEffects)
            : base(game)
        {
            InitializeConstants();

            _particles = new Particle[howManyEffects * maxNumParticles];
            _freeParticles = new Queue<Particle>(_particles.Length);
            for (int i = 0; i < _particles.Length; i++)
            {
                _particles[i] = new Particle();
                _freeParticles.Enqueue(_particles[i]);
            }
        }

        /// <summary>
        /// Sets the texture name, blend state and particle bounds. Called by the constructor.
        /// </summary>
        protected abstract void InitializeConstants();

        /// <summary>
        /// Loads the particle texture and creates the sprite batch.
        /// </summary>
        protected override void LoadContent()
        {
            _texture = Game.Content.Load<Texture2D>(textureFilename);
            _origin = new Vector2(_texture.Width / 2f, _texture.Height / 2f);
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        #endregion

        #region Effects

        /// <summary>
        /// Starts one effect at <paramref name="where"/> from free particles; particles beyond
        /// those free are skipped.
        /// </summary>
        public void AddParticles(Vector2 where)
        {
            int count = _random.Next(minNumParticles, maxNumParticles + 1);
            for (int i = 0; i < count && _freeParticles.Count > 0; i++)
            {
                Particle p = _freeParticles.Dequeue();
                float angle = RandomBetween(0, MathHelper.TwoPi);

                p.Position = where;
                p.Direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                p.Speed = RandomBetween(minInitialSpeed, maxInitialSpeed);
                p.Acceleration = RandomBetween(minAcceleration, maxAcceleration);
                p.Rotation = RandomBetween(0, MathHelper.TwoPi);
                p.RotationSpeed = RandomBetween(minRotationSpeed, maxRotationSpeed);
                p.Scale = RandomBetween(minScale, maxScale);
                p.Lifetime = RandomBetween(minLifetime, maxLifetime);
                p.TimeSinceStart = 0;
            }
        }

        private static float RandomBetween(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves, turns and ages the live particles and frees those whose lifetime is over. A
        /// decelerating particle stops rather than turning back.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (Particle p in _particles)
            {
                if (!p.Live)
                {
                    continue;
                }

                p.Speed = Math.Max(0, p.Speed + p.Acceleration * elapsed);
                p.Position += p.Direction * p.Speed * elapsed;
                p.Rotation += p.RotationSpeed * elapsed;
                p.TimeSinceStart += elapsed;
                if (!p.Live)
                {
                    _freeParticles.Enqueue(p);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles, fading in and out and growing over their life.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            _spriteBatch.Begin(SpriteSortMode.Deferred, spriteBlendMode);
            foreach (Particle p in _particles)
            {
                if (!p.Live)
                {
                    continue;
                }

                float t = p.TimeSinceStart / p.Lifetime;
                float alpha = 4 * t * (1 - t);
                float scale = p.Scale * (0.75f + 0.25f * t);
                _spriteBatch.Draw(_texture, p.Position, null, Color.White * alpha, p.Rotation,
                    _origin, scale, SpriteEffects.None, 0);
            }
            _spriteBatch.End();
            base.Draw(gameTime);
        }

        #endregion
    }
}
