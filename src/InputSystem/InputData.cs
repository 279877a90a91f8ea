/*
 * Describes one binding of a game action to keyboard keys, gamepad buttons and analog axes, with a
 * deadzone and a device-type mask, in a shape XmlSerializer can read and write. The convenience
 * constructors funnel into one of the two full constructors, which replace missing arrays with
 * empty ones and take the deadzone from the InputManager singleton, so that singleton has to exist
 * before any binding is built in code. Add, SetType and SetDeadzone return the same instance so
 * calls can be chained.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace InputSystem
{
    public class InputData
    {
        [XmlAttribute("Name")]
        public InputAction Action;

        [XmlElement(ElementName = "InputType")]
        public InputType Type;

        public float Deadzone;

        [XmlArray("Keymap"), XmlArrayItem("Key")]
        public KeyCode[] Keys;

        [XmlArray("ButtonMap"), XmlArrayItem("Button")]
        public ButtonCode[] Buttons;

        [XmlArray("AxisMap"), XmlArrayItem("Axis")]
        public Axis[] Axes;

        /// <summary>
        /// Gamepad is 1, Keyboard is 2 and Both is their union 3, so masks can be tested with
        /// bitwise AND.
        /// </summary>
        [System.Flags]
        public enum InputType
        {
            Gamepad = 1,
            Keyboard = 1 << 1,
            Both = 1 | 1 << 1
        }

        /// <summary>
        /// Unlike the other constructors this one leaves the three arrays null, Type at zero and
        /// the deadzone at zero.
        /// </summary>
        public InputData()
        { }

        public InputData(InputAction action)
            : this(action, null, null)
        { }

        public InputData(InputAction action, KeyCode key)
            : this(action, key, null, null)
        { }

        public InputData(InputAction action, ButtonCode button)
            : this(action, null, button, null)
        { }

        public InputData(InputAction action, Axis axis)
            : this(action, null, null, axis)
        { }

        public InputData(InputAction action, KeyCode? key, ButtonCode? button)
            : this(action, key, button, null)
        { }

        public InputData(InputAction action, params KeyCode[] keys)
            : this(action, keys, null, null)
        { }

        public InputData(InputAction action, params ButtonCode[] buttons)
            : this(action, null, buttons, null)
        { }

        public InputData(InputAction action, params Axis[] axes)
            : this(action, null, null, axes)
        { }

        /// <summary>
        /// Each nullable argument becomes a one-element array when set and an empty array when
        /// null, so later code can read Length without a null check.
        /// </summary>
        public InputData(InputAction action, KeyCode? key, ButtonCode? button, Axis? axis) : this()
        {
            Action = action;
            if (key != null)
                Keys = new KeyCode[] { key.Value };
            else
                Keys = new KeyCode[0];

            if (button != null)
                Buttons = new ButtonCode[] { button.Value };
            else
                Buttons = new ButtonCode[0];

            if (axis.HasValue)
                this.Axes = new Axis[] { axis.Value };
            else
                this.Axes = new Axis[0];

            Type = InputType.Both;

            Deadzone = InputManager.Instance.Deadzone;
        }

        public InputData(InputAction action, KeyCode[] keys, ButtonCode[] buttons, Axis[] axes)
        {
            Action = action;
            if (keys != null)
                Keys = keys;
            else
                Keys = new KeyCode[0];

            if (buttons != null)
                Buttons = buttons;
            else
                Buttons = new ButtonCode[0];

            if (axes != null)
                Axes = axes;
            else
                Axes = new Axis[0];

            Type = InputType.Both;

            Deadzone = InputManager.Instance.Deadzone;
        }

        /// <summary>
        /// Builds a new array with the old keys first and the extra keys after, e.g. Keys {W} plus
        /// {UpArrow} gives {W, UpArrow}; duplicates are kept.
        /// </summary>
        public InputData Add(params KeyCode[] extraKeys)
        {
            KeyCode[] temp = new KeyCode[Keys.Length + extraKeys.Length];

            for (int i = 0; i < Keys.Length; i++)
                temp[i] = Keys[i];

            for (int i = 0; i < extraKeys.Length; i++)
                temp[Keys.Length + i] = extraKeys[i];

            Keys = temp;

            return this;
        }

        public InputData Add(params ButtonCode[] extraButtons)
        {
            ButtonCode[] temp = new ButtonCode[Buttons.Length + extraButtons.Length];

            for (int i = 0; i < Buttons.Length; i++)
                temp[i] = Buttons[i];

            for (int i = 0; i < extraButtons.Length; i++)
                temp[Buttons.Length + i] = extraButtons[i];

            Buttons = temp;

            return this;
        }

        public InputData Add(params Axis[] extraAxes)
        {
            Axis[] temp = new Axis[Axes.Length + extraAxes.Length];

            for (int i = 0; i < Axes.Length; i++)
                temp[i] = Axes[i];

            for (int i = 0; i < extraAxes.Length; i++)
                temp[Axes.Length + i] = extraAxes[i];

            Axes = temp;

            return this;
        }

        public InputData SetType(InputType type)
        {
            Type = type;
            return this;
        }

        /// <summary>
        /// True only when every bit of type is set: with Type Both, HasFlag(Keyboard) is true,
        /// while with Type Gamepad, HasFlag(Both) is false because 1 &amp; 3 is 1, not 3.
        /// </summary>
        public bool HasFlag(InputType type)
        {
            return (Type & type) == type;
        }

        public InputData SetDeadzone(float deadzone)
        {
            Deadzone = deadzone;
            return this;
        }
    }
}
