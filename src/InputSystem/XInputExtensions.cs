/*
 * Reads XInput gamepad state for a player index and answers per-button questions about it.
 * Triggers are read as analog values cut off at InputManager's deadzone. IsButtonDown treats a
 * trigger past that cutoff as a pressed button, so triggers and digital buttons can be queried
 * with one ButtonCode.
 */
using UnityEngine;
using XInputDotNetPure;
using System.Text;
using System;

namespace InputSystem {
    internal static class XInputExtensions {

        public static GamePadState GetState(int playerIndex) {
            // The int is cast straight to PlayerIndex with no range check here.
            return GamePad.GetState((PlayerIndex)playerIndex);
        }

        public static float GetLeftTriggerValue(this GamePadState gamePadState) {
            // Values at or below the deadzone read as 0, and larger values pass through unscaled:
            // with a deadzone of 0.2, a reading of 0.15 gives 0 and 0.5 gives 0.5.
            return gamePadState.Triggers.Left > InputManager.Instance.Deadzone ? gamePadState.Triggers.Left : 0f;
        }

        public static float GetRightTriggerValue(this GamePadState gamePadState) {
            return gamePadState.Triggers.Right > InputManager.Instance.Deadzone ? gamePadState.Triggers.Right : 0f;
        }

        public static bool IsButtonDown(this GamePadState gamePadState, ButtonCode button) {
            switch(button) {
                // Big maps to the Guide button and Select to Back; codes without a case fall
                // through to false.
                case ButtonCode.A: return gamePadState.Buttons.A == ButtonState.Pressed;
                case ButtonCode.B: return gamePadState.Buttons.B == ButtonState.Pressed;
                case ButtonCode.X: return gamePadState.Buttons.X == ButtonState.Pressed;
                case ButtonCode.Y: return gamePadState.Buttons.Y == ButtonState.Pressed;
                case ButtonCode.Big: return gamePadState.Buttons.Guide == ButtonState.Pressed;
                case ButtonCode.Start: return gamePadState.Buttons.Start == ButtonState.Pressed;
                case ButtonCode.Select: return gamePadState.Buttons.Back == ButtonState.Pressed;
                case ButtonCode.RightStick: return gamePadState.Buttons.RightStick == ButtonState.Pressed;
                case ButtonCode.LeftStick: return gamePadState.Buttons.LeftStick == ButtonState.Pressed;
                case ButtonCode.RightBumper: return gamePadState.Buttons.RightShoulder == ButtonState.Pressed;
                case ButtonCode.LeftBumper: return gamePadState.Buttons.LeftShoulder == ButtonState.Pressed;
                case ButtonCode.DPadUp: return gamePadState.DPad.Up == ButtonState.Pressed;
                case ButtonCode.DPadRight: return gamePadState.DPad.Right == ButtonState.Pressed;
                case ButtonCode.DpadLeft: return gamePadState.DPad.Left == ButtonState.Pressed;
                case ButtonCode.DPadDown: return gamePadState.DPad.Down == ButtonState.Pressed;
                case ButtonCode.TriggerLeft: return GetLeftTriggerValue(gamePadState) > 0f;
                case ButtonCode.TriggerRight: return GetRightTriggerValue(gamePadState) > 0f;
            }
            return false;
        }

        public static string ShowState(this GamePadState gamePadState) {
            // Appends the names of pressed ButtonCode values in enum value order with no
            // separator, so two held buttons run together as one word; nothing held gives an empty
            // string.
            StringBuilder sb = new StringBuilder();
            foreach(ButtonCode code in Enum.GetValues(typeof(ButtonCode))) {
                if (IsButtonDown(gamePadState, code))
                    sb.Append(Enum.GetName(typeof(ButtonCode), code));
            }
            return sb.ToString();
        }
    }
}
