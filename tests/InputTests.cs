/*
 * Drives the test host frame by frame to check the input layer: action queries answered from
 * keyboard, mouse and per-pad state, the raw key, mouse and pad reads beneath them, and the static
 * helpers that classify inputs and build binding entries. Tests that need the game call StartGame
 * first. They then set keys, axes or pad states and read results only after Host.Step. Every
 * expectation therefore refers to the frame just stepped, and pressed or released edges compare
 * that frame with the one before. The tests rely on a pad state staying in place across steps
 * until Pad is called again for that index.
 */
using InputSystem;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

/// <summary>
/// Action queries, raw keyboard, mouse and pad input, and the input helpers.
/// </summary>
public class InputTests : HostTest
{
    /// <summary>
    /// Button state with A pressed, passed to Pad to hold A on a chosen pad index.
    /// </summary>
    private static readonly GamePadButtons A = new GamePadButtons(a: ButtonState.Pressed);

    [Fact]
    public void ActionsAnswerForKeysPadsAndEachPad()
    {
        StartGame();
        Host.SetKey(KeyCode.W, true);
        Host.Step(Frame);
        // Holding W for one frame gives MoveUp its full value of 1 and a keyboard press, while the
        // gamepad-only query stays false because no pad input is set yet.
        Assert.Equal(1f, InputActions.ActionValue(InputAction.MoveUp));
        Assert.True(InputActions.ActionButtonDown(InputAction.MoveUp, InputData.InputType.Keyboard));
        Assert.False(InputActions.ActionButtonDown(InputAction.MoveUp, InputData.InputType.Gamepad));
        Assert.True(InputActions.ActionButtonPressed(InputAction.MoveUp));
        // On a second frame with W still held there is no new press edge, so the keyboard Pressed
        // query turns false while the key stays down.
        Host.Step(Frame);
        Assert.False(InputActions.ActionButtonPressed(InputAction.MoveUp, InputData.InputType.Keyboard));
        Host.SetKey(KeyCode.W, false);
        // Letting W go and stepping once produces the keyboard release edge.
        Host.Step(Frame);
        Assert.True(InputActions.ActionButtonReleased(InputAction.MoveUp, InputData.InputType.Keyboard));

        // Pad 2 pushes its left stick to 0.9 on Y, and Mouse0 is held in the same frame for the
        // Attack checks further down.
        Pad(2, leftY: 0.9f);
        Host.SetKey(KeyCode.Mouse0, true);
        Host.Step(Frame);
        Assert.Equal(0.9f, InputActions.ActionValue(InputAction.MoveUp, InputData.InputType.Gamepad), 4);
        // Queries by pad index keep the pads apart: index 2 reports 0.9, and index 0 reports 0
        // because only pad 2 moved.
        Assert.Equal(0.9f, InputActions.ActionValue(InputAction.MoveUp, 2), 4);
        Assert.Equal(0f, InputActions.ActionValue(InputAction.MoveUp, 0));
        Assert.True(InputActions.ActionButtonDown(InputAction.MoveUp, 2));
        // Pad 2 went from no input to 0.9 this frame, so there is no release edge for it.
        Assert.False(InputActions.ActionButtonReleased(InputAction.MoveUp, 2));
        // Attack reports a mouse trigger because Mouse0 is held, while MoveUp is held by the stick
        // rather than by a mouse key.
        Assert.True(InputActions.Instance.TriggeringKeyIsMouse(InputAction.Attack));
        Assert.False(InputActions.Instance.TriggeringKeyIsMouse(InputAction.MoveUp));
        // The dump strings give one action per line as name, colon, space and value, so MoveUp
        // prints the stick's 0.9.
        Assert.Contains("Attack: True\n", InputActions.Instance.AllActionStates());
        Assert.Contains("MoveUp: 0.9\n", InputActions.Instance.AllActionValues());

        // A is held on pads 2 and 1. Pad 1 is new this frame, so Dodge, which A drives here, shows
        // a press edge on pad 1.
        Pad(2, A);
        Pad(1, A);
        Host.Step(Frame);
        Assert.True(InputActions.ActionButtonDown(InputAction.Dodge, InputData.InputType.Gamepad));
        Assert.True(InputActions.ActionButtonPressed(InputAction.Dodge, 1));
    }

    [Fact]
    public void ActionDeadzoneScalesAndAxesCountAsHeld()
    {
        StartGame();
        // Raises the MoveRight deadzone to 0.5 on the live action map, so pad values for that
        // action are measured against it.
        InputActions.Instance.ActionMap.GetInputData(InputAction.MoveRight).SetDeadzone(0.5f);

        // A stick X of 0.3 is cut by the deadzone: the value is 0 and the action is neither down
        // nor released.
        Pad(0, leftX: 0.3f);
        Host.Step(Frame);
        Assert.Equal(0f, InputActions.ActionValue(InputAction.MoveRight));
        Assert.False(InputActions.ActionButtonDown(InputAction.MoveRight));
        Assert.False(InputActions.ActionButtonReleased(InputAction.MoveRight));

        // The test expects 0.4 to pass where 0.3 did not. After two held frames the default
        // ActionButtonPressed is still true, which is the held-axis behaviour the test name refers
        // to, while the overload given false answers false.
        Pad(0, leftX: 0.4f);
        Host.Step(Frame);
        Host.Step(Frame);
        Assert.Equal(0.4f, InputActions.ActionValue(InputAction.MoveRight), 4);
        Assert.True(InputActions.ActionButtonPressed(InputAction.MoveRight));
        Assert.False(InputActions.ActionButtonPressed(InputAction.MoveRight, false));

        // A small negative X leaves MoveLeft at 0 and ends the MoveRight hold. The release shows
        // on the any-source query and on pad 0, but not on pad 1, which never moved.
        Pad(0, leftX: -0.1f, leftY: -0.1f);
        Host.Step(Frame);
        Assert.Equal(0f, InputActions.ActionValue(InputAction.MoveLeft));
        Assert.True(InputActions.ActionButtonReleased(InputAction.MoveRight) && InputActions.ActionButtonReleased(InputAction.MoveRight, 0));
        Assert.False(InputActions.ActionButtonReleased(InputAction.MoveRight, 1));
        // The release edge lasts only the one frame.
        Host.Step(Frame);
        Assert.False(InputActions.ActionButtonReleased(InputAction.MoveRight) || InputActions.ActionButtonReleased(InputAction.MoveRight, 0));

        // Binding the MouseUp axis to MoveUp lets mouse Y drive it: a Mouse Y of 1 gives MoveUp 1
        // and leaves MoveDown at 0.
        InputActions.Instance.ActionMap.GetInputData(InputAction.MoveUp).Add(Axis.MouseUp);
        Host.SetAxis("Mouse Y", 1f);
        Host.Step(Frame);
        Assert.Equal(1f, InputActions.ActionValue(InputAction.MoveUp));
        Assert.Equal(0f, InputActions.ActionValue(InputAction.MoveDown));
    }

    [Fact]
    public void RawInputReadsKeysMouseAndPads()
    {
        StartGame();
        Host.SetKey(KeyCode.Space, true);
        Host.SetAxis("Mouse X", 2f);
        Host.SetAxis("Mouse ScrollWheel", -1f);
        // Pad 1 gets Start, A and D-pad up together with stick and trigger values. The indexless
        // queries below find this pad 1 input without being given an index.
        Pad(1, new GamePadButtons(start: ButtonState.Pressed, a: ButtonState.Pressed), 0.5f, 0.5f, 0.6f, new GamePadDPad(up: ButtonState.Pressed));
        Host.Step(Frame);

        Assert.True(InputManager.KeyDown(KeyCode.Space) && InputManager.KeyPressed(KeyCode.Space));
        Assert.Equal(KeyCode.Space, InputManager.GetKeyPressed());
        Assert.Equal(new Vector2(2, 0), InputManager.MouseDelta());
        Assert.Equal(-1f, InputManager.GetScrollwheel());
        Assert.True(InputManager.ButtonDown(1, ButtonCode.A) && InputManager.ButtonDown(ButtonCode.DPadUp));
        // A left trigger at 0.6 counts as the TriggerLeft button being held.
        Assert.True(InputManager.ButtonDown(ButtonCode.TriggerLeft));
        Assert.False(InputManager.ButtonDown(0, ButtonCode.A));
        // AnyButtonDown is per pad: pad 1 has buttons held and pad 3 has none.
        Assert.True(InputManager.AnyButtonDown(1) && !InputManager.AnyButtonDown(3));
        // The stick is expected to read (0.5, -0.5), with the Y sign opposite to X.
        Assert.Equal(new Vector2(0.5f, -0.5f), InputManager.LeftStickValue(1));
        Assert.Equal(new Vector2(0.5f, -0.5f), InputManager.LeftStickValue());
        Assert.Equal(0.6f, InputManager.LeftTriggerValue(), 4);
        // Joins the names of held inputs with no separator.
        Assert.Equal("AStartDPadUpTriggerLeft", InputManager.Instance.PlayerInputState(1));

        Host.SetKey(KeyCode.Space, false);
        // A stick at 0.1 and a trigger at 0.15 are both expected to read as zero, and the trigger
        // no longer counts as a held button.
        Pad(1, leftX: 0.1f, leftY: 0.1f, leftTrigger: 0.15f);
        Host.Step(Frame);
        // With no key held, GetKeyPressed returns null.
        Assert.True(InputManager.KeyReleased(KeyCode.Space) && InputManager.KeyUp(KeyCode.Space));
        Assert.Null(InputManager.GetKeyPressed());
        Assert.True(InputManager.ButtonReleased(1, ButtonCode.A) && InputManager.ButtonUp(ButtonCode.A));
        Assert.Equal(Vector2.zero, InputManager.LeftStickValue(1));
        Assert.Equal(0f, InputManager.LeftTriggerValue(1));
        Assert.False(InputManager.ButtonDown(ButtonCode.TriggerLeft));
    }

    [Fact]
    public void PressAndReleaseEdgesDependOnTheFramesAndOtherPads()
    {
        StartGame();
        Pad(2, A);
        Host.Step(Frame);
        // Pad 2 presses A first, so both the indexless query and the index-2 query see the press
        // edge.
        Assert.True(InputManager.ButtonPressed(ButtonCode.A) && InputManager.ButtonPressed(2, ButtonCode.A));

        // One frame later pad 0 presses A while pad 2 still holds it. Pad 0 gets its edge, but pad
        // 2 does not, and neither does the indexless query, because A was already held on some
        // pad.
        Pad(0, A);
        Host.Step(Frame);
        Assert.True(InputManager.ButtonPressed(0, ButtonCode.A));
        Assert.False(InputManager.ButtonPressed(2, ButtonCode.A));
        Assert.False(InputManager.ButtonPressed(ButtonCode.A));

        // Pad 0 letting go is a release for pad 0, but not for the indexless query, since pad 2
        // still holds A.
        Pad(0);
        Host.Step(Frame);
        Assert.True(InputManager.ButtonReleased(0, ButtonCode.A));
        Assert.False(InputManager.ButtonReleased(ButtonCode.A));

        // Pad 2 releases while pad 3 presses in the same frame. The indexless query reports pad
        // 3's press and no release, because A is still held on a pad.
        Pad(2);
        Pad(3, A);
        Host.Step(Frame);
        Assert.True(InputManager.ButtonReleased(2, ButtonCode.A) && InputManager.ButtonPressed(ButtonCode.A));
        Assert.False(InputManager.ButtonReleased(ButtonCode.A));
    }

    [Fact]
    public void HelpersClassifyInputAndBuildEntries()
    {
        // Mouse axes class as keyboard and not joystick, and trigger axes as gamepad. The Both
        // type accepts a mouse axis that Gamepad rejects.
        Assert.True(Axis.MouseScrollUp.IsKeyboard() && !Axis.MouseScrollUp.IsJoystick());
        Assert.True(Axis.LeftTrigger.IsType(InputData.InputType.Gamepad));
        Assert.False(Axis.MouseLeft.IsType(InputData.InputType.Gamepad));
        Assert.True(Axis.MouseLeft.IsType(InputData.InputType.Both));
        Assert.True(KeyCode.Mouse3.IsMouseButton() && !KeyCode.M.IsMouseButton());
        Assert.True(ButtonCode.DpadLeft.IsDPADButton() && !ButtonCode.A.IsDPADButton());
        Assert.True(ButtonCode.TriggerRight.IsTrigger() && !ButtonCode.RightBumper.IsTrigger());
        // Argument order matters: Gamepad against Both is true, but Both against Gamepad is false.
        Assert.True(InputExtensions.HasFlag(InputData.InputType.Gamepad, InputData.InputType.Both));
        Assert.False(InputExtensions.HasFlag(InputData.InputType.Both, InputData.InputType.Gamepad));

        // ToLetter's flag picks the shifted form: Q gives Q or q, and Alpha1 gives ! or 1. Keypad
        // 7 gives 7, Exclaim unshifted also gives 1, Return gives a newline and Space a space.
        Assert.Equal("Qq7!11\n ", KeyCode.Q.ToLetter(true) + KeyCode.Q.ToLetter(false) + KeyCode.Keypad7.ToLetter(true)
            + KeyCode.Alpha1.ToLetter(true) + KeyCode.Alpha1.ToLetter(false) + KeyCode.Exclaim.ToLetter(false)
            + KeyCode.Return.ToLetter(true) + KeyCode.Space.ToLetter(false));
        // Quote shifted gives a double quote and DoubleQuote unshifted gives an apostrophe. Alpha5
        // shifted gives %, and KeypadMinus gives -. Mouse0 has no letter.
        Assert.Equal("\"'%-", KeyCode.Quote.ToLetter(true) + KeyCode.DoubleQuote.ToLetter(false) + KeyCode.Alpha5.ToLetter(true) + KeyCode.KeypadMinus.ToLetter(true));
        Assert.Equal("", KeyCode.Mouse0.ToLetter(true));

        // An entry built from one key with null buttons ends up with an empty button list, the
        // input manager's deadzone and a type that includes Both.
        InputData data = new InputData(InputAction.Attack, KeyCode.Mouse0, null);
        Assert.Empty(data.Buttons);
        Assert.Equal(InputManager.Instance.Deadzone, data.Deadzone);
        Assert.True(data.HasFlag(InputData.InputType.Both));
        // Add returns the entry so calls can chain. Keys keep their insertion order, and SetType
        // narrows the entry so it no longer matches Both.
        data.Add(KeyCode.Space).Add(ButtonCode.X).SetType(InputData.InputType.Keyboard);
        Assert.Equal(new[] { KeyCode.Mouse0, KeyCode.Space }, data.Keys);
        Assert.Equal(new[] { ButtonCode.X }, data.Buttons);
        Assert.False(data.HasFlag(InputData.InputType.Both));
        // A null key array with null buttons and axes still gives an empty axis list.
        Assert.Empty(new InputData(InputAction.Attack, (KeyCode[])null, null, null).Axes);
    }
}
