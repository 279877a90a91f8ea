// Stand-in for the XInput gamepad library (XInputDotNetPure) and its four pads: the host gives
// each pad's state with GamePad.SetState, and GetState reads it back.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// Released is 0, so a default state reads released.
    /// </summary>
    public enum ButtonState
    {
        Released = 0,
        Pressed
    }

    public struct GamePadButtons
    {
        public GamePadButtons(ButtonState start = ButtonState.Released, ButtonState back = ButtonState.Released,
            ButtonState leftStick = ButtonState.Released, ButtonState rightStick = ButtonState.Released,
            ButtonState leftShoulder = ButtonState.Released, ButtonState rightShoulder = ButtonState.Released,
            ButtonState guide = ButtonState.Released, ButtonState a = ButtonState.Released,
            ButtonState b = ButtonState.Released, ButtonState x = ButtonState.Released, ButtonState y = ButtonState.Released)
        {
            Start = start;
            Back = back;
            LeftStick = leftStick;
            RightStick = rightStick;
            LeftShoulder = leftShoulder;
            RightShoulder = rightShoulder;
            Guide = guide;
            A = a;
            B = b;
            X = x;
            Y = y;
        }

        public ButtonState Start { get; private set; }
        public ButtonState Back { get; private set; }
        public ButtonState LeftStick { get; private set; }
        public ButtonState RightStick { get; private set; }
        public ButtonState LeftShoulder { get; private set; }
        public ButtonState RightShoulder { get; private set; }
        public ButtonState Guide { get; private set; }
        public ButtonState A { get; private set; }
        public ButtonState B { get; private set; }
        public ButtonState X { get; private set; }
        public ButtonState Y { get; private set; }
    }

    public struct GamePadDPad
    {
        public GamePadDPad(ButtonState up = ButtonState.Released, ButtonState down = ButtonState.Released,
            ButtonState left = ButtonState.Released, ButtonState right = ButtonState.Released)
        {
            Up = up;
            Down = down;
            Left = left;
            Right = right;
        }

        public ButtonState Up { get; private set; }
        public ButtonState Down { get; private set; }
        public ButtonState Left { get; private set; }
        public ButtonState Right { get; private set; }
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public StickValue(float x, float y)
            {
                X = x;
                Y = y;
            }

            public float X { get; private set; }
            public float Y { get; private set; }
        }

        public GamePadThumbSticks(StickValue left, StickValue right)
        {
            Left = left;
            Right = right;
        }

        public StickValue Left { get; private set; }
        public StickValue Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float left, float right)
        {
            Left = left;
            Right = right;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public struct GamePadState
    {
        public GamePadState(bool isConnected, GamePadButtons buttons, GamePadDPad dPad,
            GamePadThumbSticks thumbSticks, GamePadTriggers triggers)
        {
            IsConnected = isConnected;
            Buttons = buttons;
            DPad = dPad;
            ThumbSticks = thumbSticks;
            Triggers = triggers;
        }

        public bool IsConnected { get; private set; }
        public GamePadButtons Buttons { get; private set; }
        public GamePadDPad DPad { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadTriggers Triggers { get; private set; }
    }

    public static class GamePad
    {
        private static readonly GamePadState[] _states = new GamePadState[4];

        /// <summary>
        /// The state last set for that pad, else a disconnected, released one.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // Returns exactly what SetState stored, raw stick values included. XInputDotNetPure
            // instead polls the XInput controller on each call and by default applies an
            // independent-axes dead zone to the sticks.
            return _states[(int)playerIndex];
        }

        /// <summary>
        /// Host side: what the pad reports from now on.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            _states[(int)playerIndex] = state;
        }
    }
}
