/*
 * Names the analog axes, gamepad buttons and game actions that InputData bindings refer to.
 */
namespace InputSystem
{
    /// <summary>
    /// Each stick and mouse direction is a separate value, so one full stick axis is bound as two
    /// entries.
    /// </summary>
    public enum Axis
    {
        LeftStickLeft,
        LeftStickUp,
        LeftStickDown,
        LeftStickRight,
        RightStickLeft,
        RightStickUp,
        RightStickDown,
        RightStickRight,
        MouseLeft,
        MouseUp,
        MouseDown,
        MouseRight,
        LeftTrigger,
        RightTrigger,
        MouseScrollUp,
        MouseScrollDown,
    }

    public enum ButtonCode
    {
        A,
        B,
        X,
        Y,
        Start,
        Select,
        Big,
        RightBumper,
        LeftBumper,
        LeftStick,
        RightStick,
        DPadUp,
        DPadDown,
        DpadLeft,
        DPadRight,
        TriggerLeft,
        TriggerRight
    }

    /// <summary>
    /// UserActionMap indexes its per-action lists by the integer value of these members, so they
    /// must stay contiguous from zero.
    /// </summary>
    public enum InputAction
    {
        MoveUp,
        MoveDown,
        MoveLeft,
        MoveRight,
        Attack,
        Dodge
    }
}
