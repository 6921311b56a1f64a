using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Vibrates one player's game pad for a while, then stops it.
    /// </summary>
    public class VibrationManager : GameComponent
    {
        private readonly PlayerIndex _playerIndex;
        private TimeSpan _remaining;

        /// <summary>A vibration manager for the given player's pad.</summary>
        public VibrationManager(Game game, PlayerIndex playerIndex)
            : base(game)
        {
            _playerIndex = playerIndex;
        }

        /// <summary>Sets the motors' speeds (0 to 1) for the given duration.</summary>
        public void SetVibration(float leftMotor, float rightMotor, TimeSpan duration)
        {
            GamePad.SetVibration(_playerIndex, leftMotor, rightMotor);
            _remaining = duration;
        }

        /// <summary>Stops the motors once the duration has run out.</summary>
        public override void Update(GameTime gameTime)
        {
            if (_remaining > TimeSpan.Zero)
            {
                _remaining -= gameTime.ElapsedGameTime;
                if (_remaining <= TimeSpan.Zero)
                {
                    GamePad.SetVibration(_playerIndex, 0f, 0f);
                }
            }

            base.Update(gameTime);
        }
    }
}
