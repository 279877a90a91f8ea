/*
 * Answers per-frame questions about named actions: whether one is held, was pressed or released
 * this frame, or how strongly it is pushed. Each query fetches the InputData bound to the action
 * and checks its keys, then its gamepad buttons, then its axes, returning at the first match. Axes
 * are read through InputManager and Unity's mouse axes and split into one non-negative value per
 * direction, and they count only above the binding's deadzone times Sqrt2Over2. Update records
 * every axis each frame so a release can be seen by comparing with the frame before. Static
 * methods forward to the singleton so callers need no reference.
 */
using UnityEngine;
using System;
using System.Text;

namespace InputSystem {
    public class InputActions : Singleton<InputActions> {
        /// <summary>
        /// Replaced by Initialize, RestoreDefaultInputs and ResetActionMapChanges; every query
        /// reads it, so queries before Initialize have no map.
        /// </summary>
        private UserActionMap _actionMap;
        // Each axis's value in this frame and the one before, for each pad and, in row 4, for all
        // devices, so released holds only on the frame an axis falls back into its deadzone.
        private float[,] _axisValues = new float[5, Enum.GetValues(typeof(Axis)).Length];
        /// <summary>
        /// Swapped with _axisValues at the start of each Update instead of copied, so it then holds
        /// the last frame's values.
        /// </summary>
        private float[,] _prevAxisValues = new float[5, Enum.GetValues(typeof(Axis)).Length];
        public UserActionMap ActionMap
        {
            get { return _actionMap; }
        }

        public override void Initialize()
        {
            _actionMap = UserActionMap.Load();

            // initialize/reset/overwrite the config file - in the event that the user
            // tampered with the config file in any way, this will always verify the
            // integrity of the config file.
            _actionMap.Save();

            base.Initialize();
        }

        public void RestoreDefaultInputs()
        {
            // The default map replaces the one in memory without saving, so the file stays as it is.
            _actionMap = Settings.DefaultSettings<UserActionMap>();
            _actionMap.GenerateMappedActions();
        }

        /// <summary>
        /// Drops in-memory changes, such as a map set by RestoreDefaultInputs, by reloading from
        /// the file, then writes the loaded map back.
        /// </summary>
        public void ResetActionMapChanges()
        {
            _actionMap = UserActionMap.Load();
            _actionMap.Save();
        }

        protected void Update()
        {
            // Swaps the buffers so the array filled last frame becomes the previous one and the
            // older array is overwritten below, with no allocation per frame.
            float[,] older = _prevAxisValues;
            _prevAxisValues = _axisValues;
            _axisValues = older;
            foreach (Axis axis in Enum.GetValues(typeof(Axis)))
            {
                // Rows 0 to 3 hold each pad's value, which is 0 for mouse and scroll axes; row 4
                // holds the combined reading, with sticks from the most deflected pad, triggers
                // from the highest pad, and the mouse.
                for (int gamepad = 0; gamepad < 4; gamepad++)
                    _axisValues[gamepad, (int)axis] = GetAxis(gamepad, axis);
                _axisValues[4, (int)axis] = GetAxis(axis);
            }
        }

        /// <summary>
        /// Each static overload calls the matching instance method on Instance; the InputType
        /// overloads limit which bindings are checked, and the int overloads read a single pad's
        /// gamepad bindings.
        /// </summary>
        public static float ActionValue(InputAction action)
        {
            return Instance.GetActionValue(action);
        }

        public static bool ActionButtonDown(InputAction action)
        {
            return Instance.IsActionButtonDown(action);
        }

        public static bool ActionButtonPressed(InputAction action)
        {
            return Instance.IsActionButtonPressed(action);
        }

        public static bool ActionButtonReleased(InputAction action)
        {
            return Instance.IsActionButtonReleased(action);
        }

        /// <summary>
        /// acceptAxisInput false leaves axes out, so only keys and buttons count as a press.
        /// </summary>
        public static bool ActionButtonPressed(InputAction action, bool acceptAxisInput)
        {
            return Instance.IsActionButtonPressed(action, InputData.InputType.Both, acceptAxisInput);
        }

        public static float ActionValue(InputAction action, InputData.InputType type)
        {
            return Instance.GetActionValue(action, type);
        }

        public static bool ActionButtonDown(InputAction action, InputData.InputType type)
        {
            return Instance.IsActionButtonDown(action, type);
        }

        public static bool ActionButtonPressed(InputAction action, InputData.InputType type)
        {
            return Instance.IsActionButtonPressed(action, type);
        }
        public static bool ActionButtonReleased(InputAction action, InputData.InputType type)
        {
            return Instance.IsActionButtonReleased(action, type);
        }

        public static float ActionValue(InputAction action, int gamepad)
        {
            return Instance.GetActionValue(action, gamepad);
        }

        public static bool ActionButtonDown(InputAction action, int gamepad)
        {
            return Instance.IsActionButtonDown(action, gamepad);
        }

        public static bool ActionButtonPressed(InputAction action, int gamepad)
        {
            return Instance.IsActionButtonPressed(action, gamepad);
        }

        public static bool ActionButtonReleased(InputAction action, int gamepad)
        {
            return Instance.IsActionButtonReleased(action, gamepad);
        }

        public float GetActionValue(InputAction action)
        {
            return GetActionValue(action, InputData.InputType.Both);
        }

        /// <summary>
        /// Keys and buttons count as full value 1; otherwise the result is the largest filtered
        /// axis value above the scaled deadzone, or 0 if none is. With Deadzone 0.5 the threshold
        /// is about 0.354, so an axis at 0.3 gives 0 and one at 0.6 gives 0.6.
        /// </summary>
        public float GetActionValue(InputAction action, InputData.InputType type)
        {
            InputData input = _actionMap.GetInputData(action, type);

            // With Both, a held key returns before any gamepad button or axis is read.
            if (type == InputData.InputType.Keyboard || type == InputData.InputType.Both)
            {
                foreach (KeyCode key in input.Keys)
                {
                    if (InputManager.KeyDown(key))
                        return 1;
                }
            }

            if (type == InputData.InputType.Gamepad || type == InputData.InputType.Both)
            {
                foreach (ButtonCode code in input.Buttons)
                {
                    if (InputManager.ButtonDown(code))
                        return 1;
                }
            }

            float max = 0;
            foreach (Axis axis in input.Axes)
            {
                // Gamepad keeps joystick axes, Keyboard keeps keyboard axes, and Both keeps every
                // bound axis.
                if ((type == InputData.InputType.Gamepad && axis.IsJoystick())
                    || (type == InputData.InputType.Keyboard && axis.IsKeyboard())
                    || (type == InputData.InputType.Both))
                {
                    float value = GetAxis(axis);
                    // GetAxis values are never negative and max starts at 0, so an action with no
                    // axis past the threshold returns 0.
                    if (value > max && value > InputManager.Instance.Sqrt2Over2 * input.Deadzone)
                    {
                        max = value;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Always uses the gamepad bindings and that pad's state alone; keys are ignored, and axes
        /// other than joystick ones are skipped.
        /// </summary>
        public float GetActionValue(InputAction action, int gamepad)
        {
            InputData input = _actionMap.GetInputData(action, InputData.InputType.Gamepad);

            // check buttons first
            foreach (ButtonCode code in input.Buttons)
            {
                if (InputManager.ButtonDown(gamepad, code))
                    return 1;
            }

            float max = 0;
            // since we're here, check axes
            foreach (Axis axis in input.Axes)
            {
                if (axis.IsJoystick())
                {
                    float value = GetAxis(gamepad, axis);
                    // Same threshold as the combined version but read from this pad only, so
                    // another pad's stick or trigger has no effect here.
                    if (value > max && value > InputManager.Instance.Sqrt2Over2 * input.Deadzone)
                    {
                        max = value;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// True only when a held keyboard binding of the action is a mouse button; gamepad buttons
        /// and axes are not checked.
        /// </summary>
        public bool TriggeringKeyIsMouse(InputAction action)
        {
            InputData input = _actionMap.GetInputData(action, InputData.InputType.Keyboard);

            foreach (KeyCode key in input.Keys)
            {
                if (InputManager.KeyDown(key) && InputExtensions.IsMouseButton(key))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsActionButtonDown(InputAction action)
        {
            return IsActionButtonDown(action, InputData.InputType.Both);
        }

        /// <summary>
        /// Same order, filters and threshold as GetActionValue, but any axis past the threshold
        /// makes the result true.
        /// </summary>
        public bool IsActionButtonDown(InputAction action, InputData.InputType type)
        {
            InputData input = _actionMap.GetInputData(action, type);

            if (type == InputData.InputType.Keyboard || type == InputData.InputType.Both)
            {
                foreach (KeyCode key in input.Keys)
                {
                    if (InputManager.KeyDown(key))
                        return true;
                }
            }

            if (type == InputData.InputType.Gamepad || type == InputData.InputType.Both)
            {
                foreach (ButtonCode code in input.Buttons)
                {
                    if (InputManager.ButtonDown(code))
                        return true;
                }
            }

            foreach (Axis axis in input.Axes)
            {
                if ((type == InputData.InputType.Gamepad && axis.IsJoystick())
                    || (type == InputData.InputType.Keyboard && axis.IsKeyboard())
                    || (type == InputData.InputType.Both))
                {
                    if (IsAxisModified(axis, InputManager.Instance.Sqrt2Over2*input.Deadzone))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Axes are not filtered here, but GetAxis for a single pad returns 0 for mouse and scroll
        /// axes, so they never count.
        /// </summary>
        public bool IsActionButtonDown(InputAction action, int gamepad)
        {
            InputData input = _actionMap.GetInputData(action, InputData.InputType.Gamepad);

            foreach (ButtonCode code in input.Buttons)
            {
                if (InputManager.ButtonDown(gamepad, code))
                    return true;
            }

            foreach (Axis axis in input.Axes)
            {
                if (IsAxisModified(axis, InputManager.Instance.Sqrt2Over2*input.Deadzone, gamepad))
                    return true;
            }

            return false;
        }

        public bool IsActionButtonPressed(InputAction action)
        {
            return IsActionButtonPressed(action, InputData.InputType.Both);
        }

        public bool IsActionButtonPressed(InputAction action, InputData.InputType type)
        {
            return IsActionButtonPressed(action, type, true);
        }

        /// <summary>
        /// Keys and buttons count only on the frame they go down, while an axis counts on every
        /// frame it stays past the threshold, not just the first.
        /// </summary>
        public bool IsActionButtonPressed(InputAction action, InputData.InputType type, bool acceptAxisInput)
        {
            InputData input = _actionMap.GetInputData(action, type);
            if (type == InputData.InputType.Keyboard || type == InputData.InputType.Both)
            {
                foreach (KeyCode key in input.Keys)
                {
                    if (InputManager.KeyPressed(key))
                        return true;
                }
            }

            if (type == InputData.InputType.Gamepad || type == InputData.InputType.Both)
            {
                foreach (ButtonCode code in input.Buttons)
                {
                    if (InputManager.ButtonPressed(code))
                        return true;
                }
            }

            // Axes use the same type filter as GetActionValue.
            if (acceptAxisInput)
            {
                foreach (Axis axis in input.Axes)
                {
                    if ((type == InputData.InputType.Gamepad && axis.IsJoystick())
                        || (type == InputData.InputType.Keyboard && axis.IsKeyboard())
                        || (type == InputData.InputType.Both))
                    {
                        if (IsAxisModified(axis, InputManager.Instance.Sqrt2Over2 * input.Deadzone))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Buttons need a fresh press on this pad; axes count on every frame this pad holds them
        /// past the threshold.
        /// </summary>
        public bool IsActionButtonPressed(InputAction action, int gamepad)
        {
            InputData input = _actionMap.GetInputData(action, InputData.InputType.Gamepad);
            foreach (ButtonCode code in input.Buttons)
            {
                if (InputManager.ButtonPressed(gamepad, code))
                    return true;
            }

            foreach (Axis axis in input.Axes)
            {
                if (IsAxisModified(axis, InputManager.Instance.Sqrt2Over2*input.Deadzone, gamepad))
                    return true;
            }

            return false;
        }

        public bool IsActionButtonReleased(InputAction action)
        {
            return IsActionButtonReleased(action, InputData.InputType.Both);
        }

        public bool IsActionButtonReleased(InputAction action, InputData.InputType type)
        {
            InputData input = _actionMap.GetInputData(action, type);

            if (type == InputData.InputType.Keyboard || type == InputData.InputType.Both)
            {
                foreach (KeyCode key in input.Keys)
                {
                    if (InputManager.KeyReleased(key))
                        return true;
                }
            }

            if (type == InputData.InputType.Gamepad || type == InputData.InputType.Both)
            {
                foreach (ButtonCode code in input.Buttons)
                {
                    if (InputManager.ButtonReleased(code))
                        return true;
                }
            }

            // A bound axis reports released on the frame it falls back inside its deadzone.
            foreach (Axis axis in input.Axes)
            {
                // Compares row 4 of the previous frame with the current combined value: with
                // Deadzone 0.2 the threshold is about 0.141, so 0.5 last frame and 0.1 now gives
                // true, while 0.5 in both frames gives false.
                if (_prevAxisValues[4, (int)axis] > InputManager.Instance.Sqrt2Over2*input.Deadzone && !IsAxisModified(axis, InputManager.Instance.Sqrt2Over2*input.Deadzone))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same tests as the combined release but with this pad's buttons and its own row of the
        /// axis arrays.
        /// </summary>
        public bool IsActionButtonReleased(InputAction action, int gamepad)
        {
            InputData input = _actionMap.GetInputData(action, InputData.InputType.Gamepad);
            foreach (ButtonCode code in input.Buttons)
            {
                if (InputManager.ButtonReleased(gamepad, code))
                    return true;
            }

            foreach (Axis axis in input.Axes)
            {
                if (_prevAxisValues[gamepad, (int)axis] > InputManager.Instance.Sqrt2Over2*input.Deadzone && !IsAxisModified(axis, InputManager.Instance.Sqrt2Over2*input.Deadzone, gamepad))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A threshold of 0 makes any nonzero reading count.
        /// </summary>
        private bool IsAxisModified(Axis axis)
        {
            return IsAxisModified(axis, 0f);
        }

        private bool IsAxisModified(Axis axis, float deadzone)
        {
            return Math.Abs(GetAxis(axis)) > deadzone;
        }

        private bool IsAxisModified(Axis axis, float deadzone, int gamepad)
        {
            return Math.Abs(GetAxis(gamepad, axis)) > deadzone;
        }

        /// <summary>
        /// Splits each signed stick and mouse axis into two non-negative directions. Stick y from
        /// InputManager is already negated, so up is negative here: y -0.8 gives LeftStickUp 0.8
        /// and LeftStickDown 0. Sticks and triggers come from InputManager's combined readings
        /// across all pads.
        /// </summary>
        private float GetAxis(Axis axis)
        {
            switch (axis)
            {
                case Axis.LeftStickUp:
                    return InputManager.LeftStickValue().y < 0 ? Mathf.Abs(InputManager.LeftStickValue().y) : 0;
                case Axis.LeftStickLeft:
                    return InputManager.LeftStickValue().x < 0 ? Mathf.Abs(InputManager.LeftStickValue().x) : 0;
                case Axis.LeftStickRight:
                    return InputManager.LeftStickValue().x > 0 ? InputManager.LeftStickValue().x : 0;
                case Axis.LeftStickDown:
                    return InputManager.LeftStickValue().y > 0 ? InputManager.LeftStickValue().y : 0;

                case Axis.RightStickUp:
                    return InputManager.RightStickValue().y < 0 ? Mathf.Abs(InputManager.RightStickValue().y) : 0;
                case Axis.RightStickLeft:
                    return InputManager.RightStickValue().x < 0 ? Mathf.Abs(InputManager.RightStickValue().x) : 0;
                case Axis.RightStickRight:
                    return InputManager.RightStickValue().x > 0 ? InputManager.RightStickValue().x : 0;
                case Axis.RightStickDown:
                    return InputManager.RightStickValue().y > 0 ? InputManager.RightStickValue().y : 0;


                // Trigger values pass through unchanged; the binding's deadzone is applied by the
                // callers.
                case Axis.LeftTrigger:
                    return InputManager.LeftTriggerValue();

                case Axis.RightTrigger:
                    return InputManager.RightTriggerValue();


                case Axis.MouseUp:
                    // Mouse Y is positive when the mouse moves up; it is not negated like the sticks.
                    return Input.GetAxis("Mouse Y") > 0 ? Input.GetAxis("Mouse Y") : 0;
                case Axis.MouseLeft:
                    return Input.GetAxis("Mouse X") < 0 ? Mathf.Abs(Input.GetAxis("Mouse X")) : 0;
                case Axis.MouseRight:
                    return Input.GetAxis("Mouse X") > 0 ? Input.GetAxis("Mouse X") : 0;
                case Axis.MouseDown:
                    return Input.GetAxis("Mouse Y") < 0 ? Mathf.Abs(Input.GetAxis("Mouse Y")) : 0;

                case Axis.MouseScrollUp:
                    return InputManager.GetScrollwheel() > 0 ? InputManager.GetScrollwheel() : 0;
                case Axis.MouseScrollDown:
                    return InputManager.GetScrollwheel() < 0 ? Mathf.Abs(InputManager.GetScrollwheel()) : 0;
            }
            // Any axis not listed above reads 0.
            return 0;
        }

        /// <summary>
        /// Only sticks and triggers exist per pad; mouse and scroll axes fall through to 0.
        /// </summary>
        private float GetAxis(int gamepad, Axis axis)
        {
            switch (axis)
            {
                case Axis.LeftStickUp:
                    return InputManager.LeftStickValue(gamepad).y < 0 ? Mathf.Abs(InputManager.LeftStickValue(gamepad).y) : 0;
                case Axis.LeftStickLeft:
                    return InputManager.LeftStickValue(gamepad).x < 0 ? Mathf.Abs(InputManager.LeftStickValue(gamepad).x) : 0;
                case Axis.LeftStickRight:
                    return InputManager.LeftStickValue(gamepad).x > 0 ? InputManager.LeftStickValue(gamepad).x : 0;
                case Axis.LeftStickDown:
                    return InputManager.LeftStickValue(gamepad).y > 0 ? InputManager.LeftStickValue(gamepad).y : 0;

                case Axis.RightStickUp:
                    return InputManager.RightStickValue(gamepad).y < 0 ? Mathf.Abs(InputManager.RightStickValue(gamepad).y) : 0;
                case Axis.RightStickLeft:
                    return InputManager.RightStickValue(gamepad).x < 0 ? Mathf.Abs(InputManager.RightStickValue(gamepad).x) : 0;
                case Axis.RightStickRight:
                    return InputManager.RightStickValue(gamepad).x > 0 ? InputManager.RightStickValue(gamepad).x : 0;
                case Axis.RightStickDown:
                    return InputManager.RightStickValue(gamepad).y > 0 ? InputManager.RightStickValue(gamepad).y : 0;


                case Axis.LeftTrigger:
                    return InputManager.LeftTriggerValue(gamepad);

                case Axis.RightTrigger:
                    return InputManager.RightTriggerValue(gamepad);
            }
            return 0;
        }

        /// <summary>
        /// One line per InputAction, giving its name and True or False from IsActionButtonDown over
        /// both input types.
        /// </summary>
        public string AllActionStates()
        {
            var sb = new StringBuilder();

            foreach (InputAction act in Enum.GetValues(typeof(InputAction)))
            {
                sb.AppendFormat("{0}: {1}\n", Enum.GetName(typeof(InputAction), act), IsActionButtonDown(act));
            }

            return sb.ToString();
        }

        /// <summary>
        /// One line per InputAction with its value from GetActionValue over both input types.
        /// </summary>
        public string AllActionValues()
        {
            var sb = new StringBuilder();

            foreach (InputAction act in Enum.GetValues(typeof(InputAction)))
            {
                sb.AppendFormat("{0}: {1}\n", Enum.GetName(typeof(InputAction), act), GetActionValue(act));
            }

            return sb.ToString();
        }
    }
}
