/*
 * Reads four XInput pads once per frame and answers queries about keys, mouse, buttons, sticks and
 * triggers. Update copies the current states into _prevState before polling new ones, so pressed
 * and released are edges between two successive Updates. Queries without a player index combine
 * the four pads: a button is held if held on any pad, a stick reading is the most deflected pad's,
 * and a trigger is the highest value. Keyboard and mouse queries go straight to Unity's Input.
 * Initialize creates the state arrays, so it must run before Update or any gamepad query.
 */
using System;
using UnityEngine;

namespace InputSystem {
    public class InputManager : Singleton<InputManager> {
        /// <summary>
        /// About 0.7071, set in Initialize; InputActions multiplies each binding's deadzone by it,
        /// and it is 0 before Initialize.
        /// </summary>
        internal float Sqrt2Over2;
        /// <summary>
        /// Radial stick deadzone applied per pad: a stick closer than this to center reads as zero,
        /// and beyond it raw values pass through unscaled.
        /// </summary>
        public float Deadzone = 0.15f;
        public float MenuDeadzone = 0.33f;

        /// <summary>
        /// Indexed by player 0 to 3; copied from _currentState at the start of each Update.
        /// </summary>
        private XInputDotNetPure.GamePadState[] _prevState;
        private XInputDotNetPure.GamePadState[] _currentState;
        
        public override void Initialize()
        {
            Sqrt2Over2 = Mathf.Sqrt(2) / 2;

            _prevState = new XInputDotNetPure.GamePadState[4];
            _currentState = new XInputDotNetPure.GamePadState[4];

            base.Initialize();
        }

        protected void Update()
        {
            // The copy must come before polling; otherwise both arrays would hold the same frame
            // and no press or release would be seen.
            for (int i = 0; i < _prevState.Length; i++)
            {
                _prevState[i] = _currentState[i];
            }
            for (int i = 0; i < _currentState.Length; i++)
            {
                // Each of the four slots is polled every frame by casting its index to
                // PlayerIndex.
                _currentState[i] = XInputDotNetPure.GamePad.GetState((XInputDotNetPure.PlayerIndex)i);
            }
        }

        public static Vector2 MouseDelta()
        {
            return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        }

        public static bool KeyDown(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public static bool KeyUp(KeyCode key)
        {
            // True on every frame the key is not held, unlike KeyReleased, which is true only on
            // the frame it is let go.
            return !Input.GetKey(key);
        }

        public static bool KeyPressed(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        public static bool KeyReleased(KeyCode key)
        {
            return Input.GetKeyUp(key);
        }

        /// <summary>
        /// Scans the whole KeyCode enum and returns the first value pressed this frame in enum
        /// order, or null if none.
        /// </summary>
        public static KeyCode? GetKeyPressed()
        {
            foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
            {
                if (KeyPressed(code))
                    return code;
            }

            return null;
        }

        public static float GetScrollwheel()
        {
            return Input.GetAxis("Mouse ScrollWheel");
        }

        public static bool AnyButtonDown(int gamepad)
        {
            return Instance.IsAnyButtonDown(gamepad);
        }

        public static bool ButtonDown(ButtonCode button)
        {
            return Instance.IsButtonDown(button);
        }
        
        public static bool ButtonDown(int player, ButtonCode button)
        {
            return Instance.IsButtonDown(player, button);
        }

        public static bool ButtonUp(ButtonCode button)
        {
            return Instance.IsButtonUp(button);
        }
        
        public static bool ButtonUp(int player, ButtonCode button)
        {
            return Instance.IsButtonUp(player, button);
        }

        public static bool ButtonPressed(ButtonCode button)
        {
            return Instance.IsButtonPressed(button);
        }

        public static bool ButtonPressed(int player, ButtonCode button)
        {
            return Instance.IsButtonPressed(player, button);
        }

        public static bool ButtonReleased(ButtonCode button)
        {
            return Instance.IsButtonReleased(button);
        }
        
        public static bool ButtonReleased(int player, ButtonCode button)
        {
            return Instance.IsButtonReleased(player, button);
        }

        public static Vector2 LeftStickValue()
        {
            return Instance.GetLeftStick();
        }

        public static Vector2 LeftStickValue(int player)
        {
            return Instance.GetLeftStick(player);
        }

        public static Vector2 RightStickValue()
        {
            return Instance.GetRightStick();
        }

        public static Vector2 RightStickValue(int player)
        {
            return Instance.GetRightStick(player);
        }

        public static float LeftTriggerValue()
        {
            return Instance.GetLeftTriggerValue();
        }

        public static float RightTriggerValue()
        {
            return Instance.GetRightTriggerValue();
        }

        public static float LeftTriggerValue(int player)
        {
            return Instance.GetLeftTriggerValue(player);
        }

        public static float RightTriggerValue(int player)
        {
            return Instance.GetRightTriggerValue(player);
        }

        internal bool IsAnyButtonDown(int gamepad)
        {
            foreach (ButtonCode code in Enum.GetValues(typeof(ButtonCode)))
            {
                if (IsButtonDown(gamepad, code))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True if any of the four pads holds the button.
        /// </summary>
        internal bool IsButtonDown(ButtonCode button)
        {
            for (int player = 0; player < 4; player++)
            {
                if (IsButtonDown(player, button))
                    return true;
            }

            return false;
        }

        internal bool IsButtonDown(int player, ButtonCode button)
        {
            return _currentState[player].IsButtonDown(button);
        }

        internal bool IsButtonUp(ButtonCode button)
        {
            return !IsButtonDown(button);
        }

        internal bool IsButtonUp(int player, ButtonCode button)
        {
            return !_currentState[player].IsButtonDown(button);
        }

        /// <summary>
        /// A fresh press on some pad counts only if no later pad was already holding the button.
        /// Pad 0 held since last frame and pad 1 newly pressed gives true; pad 0 newly pressed and
        /// pad 1 held since last frame gives false, since only pads after the first press are
        /// checked for a hold.
        /// </summary>
        internal bool IsButtonPressed(ButtonCode button)
        {
            bool pressed = false;
            for (int player = 0; player < 4; player++)
            {
                if (!pressed)
                {
                    if (IsButtonPressed(player, button))
                        pressed = true;
                }
                else
                {
                    if (IsButtonDown(player, button) && !IsButtonPressed(player, button))
                        return false;
                }
            }

            return pressed;
        }

        internal bool IsButtonPressed(int player, ButtonCode button)
        {
            return _currentState[player].IsButtonDown(button) && !_prevState[player].IsButtonDown(button);
        }

        /// <summary>
        /// Mirrors IsButtonPressed: after the first pad that let go this frame, any later pad still
        /// holding the button makes the result false; pads before it are not checked.
        /// </summary>
        internal bool IsButtonReleased(ButtonCode button)
        {
            bool released = false;
            for (int player = 0; player < 4; player++)
            {
                if (!released)
                {
                    if (IsButtonReleased(player, button))
                        released = true;
                }
                else
                {
                    if (!IsButtonUp(player, button) && !IsButtonReleased(player, button))
                        return false;
                }
            }

            return released;
        }

        internal bool IsButtonReleased(int player, ButtonCode button)
        {
            return !_currentState[player].IsButtonDown(button) && _prevState[player].IsButtonDown(button);
        }

        /// <summary>
        /// Picks the pad with the largest squared length; ties keep the lower index, and if every
        /// pad is inside the deadzone the result is zero.
        /// </summary>
        internal Vector2 GetLeftStick()
        {
            float maxSqMagnitude = 0;
            Vector2 max = Vector2.zero;
            for (int i = 0; i < 4; i++)
            {
                Vector2 stick = GetLeftStick(i);
                if (stick.sqrMagnitude > maxSqMagnitude)
                {
                    max = stick;
                    maxSqMagnitude = stick.sqrMagnitude;
                }
            }

            return max;
        }

        internal Vector2 GetLeftStick(int player)
        {
            float x = _currentState[player].ThumbSticks.Left.X;
            // Y is negated, so pushing up gives a negative y.
            float y = -_currentState[player].ThumbSticks.Left.Y;

            // The squared comparison avoids a square root: x 0.1 and y 0.1 give 0.02, under 0.15
            // squared of 0.0225, so the stick reads zero.
            if (x * x + y * y < Instance.Deadzone * Instance.Deadzone)
                return Vector2.zero;

            return new Vector2(x, y);
        }

        internal Vector2 GetRightStick()
        {
            float maxSqMagnitude = 0;
            Vector2 max = Vector2.zero;
            for (int i = 0; i < 4; i++)
            {
                Vector2 stick = GetRightStick(i);
                if (stick.sqrMagnitude > maxSqMagnitude)
                {
                    max = stick;
                    maxSqMagnitude = stick.sqrMagnitude;
                }
            }
            return max;
        }

        internal Vector2 GetRightStick(int player)
        {
            float x = _currentState[player].ThumbSticks.Right.X;
            // Same negation and deadzone as the left stick.
            float y = -_currentState[player].ThumbSticks.Right.Y;

            if (x * x + y * y < Instance.Deadzone * Instance.Deadzone)
                return Vector2.zero;

            return new Vector2(x, y);
        }

        /// <summary>
        /// Highest left trigger over the four pads, 0 when none is pulled; no deadzone is applied
        /// to triggers here.
        /// </summary>
        internal float GetLeftTriggerValue()
        {
            float max = 0;
            for (int player = 0; player < 4; player++)
            {
                float val = GetLeftTriggerValue(player);
                if (val > max)
                    max = val;
            }

            return max;
        }

        internal float GetLeftTriggerValue(int player)
        {
            return _currentState[player].GetLeftTriggerValue();
        }

        internal float GetRightTriggerValue()
        {
            float max = 0;
            for (int player = 0; player < 4; player++)
            {
                float val = GetRightTriggerValue(player);
                if (val > max)
                    max = val;
            }

            return max;
        }

        internal float GetRightTriggerValue(int player)
        {
            return _currentState[player].GetRightTriggerValue();
        }

        internal string PlayerInputState(int player)
        {
            return _currentState[player].ShowState();
        }
    }
}
