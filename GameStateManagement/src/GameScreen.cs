using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>Where a screen is in its life.</summary>
    internal enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// One layer of the screen stack run by the <see cref="ScreenManager"/>.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>The manager this screen belongs to; set when it is added.</summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>The player who controls this screen, or null for any player.</summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>A popup leaves the screens under it uncovered.</summary>
        public bool IsPopup { get; set; }

        /// <summary>How long the screen takes to come on.</summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>How long the screen takes to go off; zero removes it at once.</summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>0 when fully on, 1 when fully off.</summary>
        public float TransitionPosition { get; protected set; } = 1f;

        /// <summary>Opacity following the transition: 1 when fully on.</summary>
        public float TransitionAlpha => 1f - TransitionPosition;

        /// <summary>True once the screen goes off for good.</summary>
        public bool IsExiting { get; internal set; }

        internal ScreenState ScreenState { get; set; }

        #endregion

        #region Methods

        /// <summary>Called each time the screen is added.</summary>
        public virtual void Initialize() { }

        /// <summary>Called after <see cref="Initialize"/> each time the screen is added.</summary>
        public virtual void LoadContent() { }

        /// <summary>Called when the screen is removed.</summary>
        public virtual void UnloadContent() { }

        /// <summary>Handles input; only the topmost active screen gets it.</summary>
        public virtual void HandleInput(GameTime gameTime, InputState input) { }

        /// <summary>Draws the screen.</summary>
        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Runs the transition: off when exiting (then removes the screen) or covered, else on.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>Moves the position; true while it has not reached its end.</summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1f : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0f, 1f);
            return direction < 0 ? TransitionPosition > 0f : TransitionPosition < 1f;
        }

        /// <summary>Transitions the screen off, then removes it (at once if TransitionOffTime is zero).</summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }

        /// <summary>Puts the screen back at the start of its transition on.</summary>
        internal void Reset()
        {
            IsExiting = false;
            ScreenState = ScreenState.TransitionOn;
            TransitionPosition = 1f;
        }

        #endregion
    }
}
