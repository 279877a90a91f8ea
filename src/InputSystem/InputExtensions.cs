/*
 * Static extension helpers that classify input codes and turn keyboard keys into typed text. The
 * axis checks split axes by one fixed set of six mouse axes, and IsType picks between those two
 * checks from an input type. The key checks group mouse buttons, d-pad buttons and triggers.
 * ToLetter maps a key and a shift-like flag to the string it would type, and HasFlag tests one
 * input type's bits against another's.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace InputSystem {
	public static class InputExtensions {

        // Axis
        // ------------------------------------------------------------

        public static bool IsKeyboard(this Axis axis) {
            // Only the six mouse motion and scroll axes count as keyboard-side here; every other
            // axis falls to default and yields false.
            switch (axis) {
                case Axis.MouseLeft:
                case Axis.MouseUp:
                case Axis.MouseDown:
                case Axis.MouseRight:
                case Axis.MouseScrollUp:
                case Axis.MouseScrollDown:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Exact complement of IsKeyboard over the same six mouse axes, so for any axis exactly one
        /// of the two returns true.
        /// </summary>
        public static bool IsJoystick(this Axis axis) {
            switch (axis) {
                case Axis.MouseLeft:
                case Axis.MouseUp:
                case Axis.MouseDown:
                case Axis.MouseRight:
                case Axis.MouseScrollUp:
                case Axis.MouseScrollDown:
                    return false;
                default:
                    return true;
            }
        }

        public static bool IsType(this Axis axis, InputData.InputType type) {
            // Gamepad and Keyboard defer to the checks above; any other value, such as a
            // combination of flags, accepts every axis.
            switch (type) {
                case InputData.InputType.Gamepad:
                    return axis.IsJoystick();
                case InputData.InputType.Keyboard:
                    return axis.IsKeyboard();
                default:
                    return true;
            }
        }

        // Keys
        // ------------------------------------------------------------

        public static bool IsMouseButton(this KeyCode key) {
            // Covers Mouse0 through Mouse6, the seven mouse button codes; all other keys return
            // false.
            switch (key) {
                case KeyCode.Mouse0:
                case KeyCode.Mouse1:
                case KeyCode.Mouse2:
                case KeyCode.Mouse3:
                case KeyCode.Mouse4:
                case KeyCode.Mouse5:
                case KeyCode.Mouse6:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDPADButton(this ButtonCode button) {
            // True for the four d-pad directions only; the left direction's member is spelled
            // DpadLeft.
            switch (button) {
                case ButtonCode.DPadUp:
                case ButtonCode.DPadDown:
                case ButtonCode.DpadLeft:
                case ButtonCode.DPadRight:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsTrigger(this ButtonCode button) {
            // Only the two analog triggers match; bumpers are separate codes and return false.
            switch (button) {
                case ButtonCode.TriggerLeft:
                case ButtonCode.TriggerRight:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns what the key would type: caps selects the shifted character for symbol keys and
        /// upper case for letters, while keypad keys and Return ignore it. Keys with no text return
        /// an empty string, so callers can append the result without a check.
        /// </summary>
        public static string ToLetter(this KeyCode key, bool caps) {
            switch (key) {
                // A-Z
                case KeyCode.A:
                case KeyCode.B:
                case KeyCode.C:
                case KeyCode.D:
                case KeyCode.E:
                case KeyCode.F:
                case KeyCode.G:
                case KeyCode.H:
                case KeyCode.I:
                case KeyCode.J:
                case KeyCode.K:
                case KeyCode.L:
                case KeyCode.M:
                case KeyCode.N:
                case KeyCode.O:
                case KeyCode.P:
                case KeyCode.Q:
                case KeyCode.R:
                case KeyCode.S:
                case KeyCode.T:
                case KeyCode.U:
                case KeyCode.V:
                case KeyCode.W:
                case KeyCode.X:
                case KeyCode.Y:
                case KeyCode.Z:
                    // Each letter key's enum name is the single upper-case letter, so the name
                    // itself is the text; KeyCode.Q with caps false returns "q".
                    string alpha = Enum.GetName(typeof(KeyCode), key);
                    return caps ? alpha : alpha.ToLower();

                // Keypad
                case KeyCode.Keypad0:
                case KeyCode.Keypad1:
                case KeyCode.Keypad2:
                case KeyCode.Keypad3:
                case KeyCode.Keypad4:
                case KeyCode.Keypad5:
                case KeyCode.Keypad6:
                case KeyCode.Keypad7:
                case KeyCode.Keypad8:
                case KeyCode.Keypad9:
                    string keypadName = Enum.GetName(typeof(KeyCode), key);
                    // Takes the last character of the name, so Keypad7 yields "7" whatever caps
                    // is.
                    return keypadName[keypadName.Length - 1] + "";

                // Others
                case KeyCode.Space:
                    return " ";
                case KeyCode.DoubleQuote:
                case KeyCode.Quote:
                    return caps ? "\"" : "'";
                case KeyCode.Question:
                case KeyCode.Slash:
                    return caps ? "?" : "/";
                case KeyCode.Comma:
                case KeyCode.Less:
                    return caps ? "<" : ",";
                case KeyCode.LeftBracket:
                    return caps ? "{" : "[";
                case KeyCode.RightBracket:
                    return caps ? "}" : "]";
                case KeyCode.Period:
                case KeyCode.Greater:
                    return caps ? ">" : ".";
                case KeyCode.Exclaim:
                // Shifted symbol codes share a case with their base key, so the result depends
                // only on caps: Exclaim with caps false still gives "1".
                case KeyCode.Alpha1:
                    return caps ? "!" : "1";
                case KeyCode.At:
                case KeyCode.Alpha2:
                    return caps ? "@" : "2";
                case KeyCode.Hash:
                case KeyCode.Alpha3:
                    return caps ? "#" : "3";
                case KeyCode.Dollar:
                case KeyCode.Alpha4:
                    return caps ? "$" : "4";
                // Only Alpha5 maps to the percent sign here.
                case KeyCode.Alpha5:
                    return caps ? "%" : "5";
                case KeyCode.Caret:
                case KeyCode.Alpha6:
                    return caps ? "^" : "6";
                case KeyCode.Ampersand:
                case KeyCode.Alpha7:
                    return caps ? "&" : "7";
                case KeyCode.Asterisk:
                case KeyCode.Alpha8:
                    return caps ? "*" : "8";
                case KeyCode.LeftParen:
                case KeyCode.Alpha9:
                    return caps ? "(" : "9";
                case KeyCode.RightParen:
                case KeyCode.Alpha0:
                    return caps ? ")" : "0";
                case KeyCode.BackQuote:
                    return caps ? "~" : "`";
                case KeyCode.Backslash:
                    return caps ? "|" : "\\";
                case KeyCode.Plus:
                case KeyCode.Equals:
                    return caps ? "+" : "=";
                case KeyCode.Underscore:
                case KeyCode.Minus:
                    return caps ? "_" : "-";
                case KeyCode.KeypadEnter:
                // Both enter keys type a newline regardless of caps.
                case KeyCode.Return:
                    return "\n";
                case KeyCode.KeypadPlus:
                    // Keypad operator keys return their symbol regardless of caps.
                    return "+";
                case KeyCode.KeypadEquals:
                    return "=";
                case KeyCode.KeypadMultiply:
                    return "*";
                case KeyCode.KeypadPeriod:
                    return ".";
                case KeyCode.KeypadDivide:
                    return "/";
                case KeyCode.KeypadMinus:
                    return "-";
                default:
                    // Function, modifier and other non-text keys end here.
                    return string.Empty;
            }
        }

        public static bool HasFlag(this InputData.InputType type1, InputData.InputType type2) {
            // True when every bit set in type1 is also set in type2, so a zero type1 always passes
            // and the operands are not interchangeable. With extension syntax C# prefers the
            // instance method Enum.HasFlag, so this body runs only when called as
            // InputExtensions.HasFlag(a, b).
            return (type1 & type2) == type1;
        }

	}
}
