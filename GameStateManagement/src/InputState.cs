using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Keyboard and game pad states of the four players, this frame and the last one.
    /// A press counts once: down now and up in the last frame. A null player means any player.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>Keyboard states of this frame, per player.</summary>
        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[4];

        /// <summary>Keyboard states of the last frame, per player.</summary>
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[4];

        /// <summary>Game pad states of this frame, per player.</summary>
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[4];

        /// <summary>Game pad states of the last frame, per player.</summary>
        public readonly GamePadState[] LastGamePadStates = new GamePadState[4];

        /// <summary>Whether each player's game pad has ever been connected.</summary>
        public readonly bool[] GamePadWasConnected = new bool[4];

        #endregion

        #region Methods

        /// <summary>
        /// Moves this frame's states to the last ones and reads the devices; the one keyboard
        /// serves every player.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < 4; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                GamePadWasConnected[i] |= CurrentGamePadStates[i].IsConnected;
            }
        }

        /// <summary>Enter, Space, pad A or Start was pressed; playerIndex tells by whom.</summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) =>
            IsNewPress(controllingPlayer, out playerIndex, new[] { Keys.Enter, Keys.Space }, Buttons.A, Buttons.Start);

        /// <summary>Escape or pad B was pressed; playerIndex tells by whom.</summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) =>
            IsNewPress(controllingPlayer, out playerIndex, new[] { Keys.Escape }, Buttons.B);

        /// <summary>Up arrow, pad up or left stick up was pressed.</summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer) =>
            IsNewPress(controllingPlayer, out _, new[] { Keys.Up }, Buttons.DPadUp, Buttons.LeftThumbstickUp);

        /// <summary>Down arrow, pad down or left stick down was pressed.</summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer) =>
            IsNewPress(controllingPlayer, out _, new[] { Keys.Down }, Buttons.DPadDown, Buttons.LeftThumbstickDown);

        /// <summary>Escape or pad Start was pressed.</summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer) =>
            IsNewPress(controllingPlayer, out _, new[] { Keys.Escape }, Buttons.Start);

        /// <summary>Backspace or pad Back was pressed.</summary>
        public bool IsBackGame(PlayerIndex? controllingPlayer) =>
            IsNewPress(controllingPlayer, out _, new[] { Keys.Back }, Buttons.Back);

        private bool IsNewPress(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex, Keys[] keys, params Buttons[] buttons)
        {
            for (int i = 0; i < 4; i++)
            {
                playerIndex = (PlayerIndex)i;
                if (controllingPlayer.HasValue && controllingPlayer != playerIndex)
                {
                    continue;
                }

                foreach (Keys key in keys)
                {
                    if (CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key))
                    {
                        return true;
                    }
                }

                foreach (Buttons button in buttons)
                {
                    if (CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button))
                    {
                        return true;
                    }
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        #endregion
    }
}
