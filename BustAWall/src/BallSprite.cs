/*
 * Moves a ball sprite by its velocity times the elapsed time and keeps it inside
 * GameplayScreen.PlayableRect. It bounces off the left, right and top edges and reports when the
 * ball passes the bottom. The texture, source rectangle and opacity mask come from
 * GameplayScreen's static fields, so every ball shares one image and the interface setters throw
 * instead. Location, SetLocation and Update each copy the old position into PreviousLocation
 * before changing it, so collision code can compare the last two positions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteManagement;
using BustAWall.Screens;

namespace BustAWall
{
    public class BallSprite : IPixelPerfectSprite
    {
        /// <summary>
        /// Velocity in pixels per unit of the elapsed value passed to Update; a component's sign
        /// flips on each bounce.
        /// </summary>
        protected Vector2 _movement = Vector2.Zero;
        public Vector2 Movement
        {
            get { return _movement; }
            set { _movement = value; }
        }

        private Vector2 _previousLocation;
        public Vector2 PreviousLocation
        {
            get { return _previousLocation; }
            private set { _previousLocation = value; }
        }


        /// <summary>
        /// Set the currentmovement vector
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void SetMovement(float dx, float dy)
        {
            _movement.X = dx;
            _movement.Y = dy;
        }

        /// <summary>
        /// Set the current location
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetLocation(float x, float y)
        {
            _previousLocation.X = _location.X;
            _previousLocation.Y = _location.Y;
            _location.X = x;
            _location.Y = y;
        }

        /// <summary>
        /// Update the element location, return true if ok, false if off screen
        /// </summary>
        /// <param name="elapsed"></param>
        /// <returns></returns>
        public bool Update(double elapsed)
        {
            // Remember where the ball was before this step, replacing whatever SetLocation stored.
            _previousLocation = _location;

            bool result = true;

            float gtElapsed = (float)elapsed;
            // Example: location (100, 200), movement (300, -100) and elapsed 0.5 give a new
            // location of (250, 150).
            _location += (gtElapsed * _movement);

            //check for out of bounds
            if (_location.X < GameplayScreen.PlayableRect.Left)
            {
                // Clamp to the left edge and reverse horizontal direction so the ball bounces back
                // in.
                _location.X = GameplayScreen.PlayableRect.Left;
                _movement.X *= -1;
            }
            // The right limit is Right minus the ball width because Location is the ball's left
            // edge; for example, Right 880 and width 16 clamp X to 864.
            if (_location.X > (GameplayScreen.PlayableRect.Right - this.TextureRect.Width))
            {
                _location.X = (GameplayScreen.PlayableRect.Right - this.TextureRect.Width);
                _movement.X *= -1;
            }

            if (_location.Y < GameplayScreen.PlayableRect.Top)
            {
                _location.Y = GameplayScreen.PlayableRect.Top;
                _movement.Y *= -1;
            }
            //ignore bottom, to allow to just drop out.
            else
            {
                // This is only checked when the ball did not hit the top this step. The position
                // is left unclamped so the ball keeps falling, and false tells the caller it has
                // left play.
                if (_location.Y > (GameplayScreen.PlayableRect.Bottom - this.TextureRect.Height))
                {
                    result = false;
                }
            }

            return result;
        }

        #region IPixelPerfectSprite Members

        public Texture2D TextureData
        {
            get
            {
                return GameplayScreen.GameTexture;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Rectangle TextureRect
        {
            get
            {
                return GameplayScreen.BallRect;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        protected Vector2 _location = Vector2.Zero;
        public Vector2 Location
        {
            get
            {
                return _location;
            }
            set
            {
                // This goes through the private setter, so a direct assignment also keeps
                // PreviousLocation one step behind.
                this.PreviousLocation = _location;
                _location = value;
            }
        }

        public bool[,] OpaqueData
        {
            get
            {
                return GameplayScreen.BallOpaqueData;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Color Tint
        {
            get
            {
                return Color.White;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Active { get; set; }

        #endregion
    }
}
