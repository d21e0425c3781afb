// Stand-in for the XInput game pad wrapper (XInputDotNetPure): each pad's state is what the host
// set with Host.Pad, and SetVibration is recorded for Host.Vibration. Not its code.
using System.Collections.Generic;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct GamePadButtons
    {
        public ButtonState A, Start, Back;
    }

    public struct GamePadTriggers
    {
        public float Right;
    }

    public struct GamePadThumbSticks
    {
        public StickValue Left;

        public struct StickValue
        {
            public float X, Y;
        }
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadTriggers Triggers;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        internal static readonly Dictionary<PlayerIndex, GamePadState> s_states = new Dictionary<PlayerIndex, GamePadState>();
        internal static readonly Dictionary<PlayerIndex, (float, float)> s_vibration = new Dictionary<PlayerIndex, (float, float)>();

        /// <summary>
        /// Gives the stored state exactly as set, with no dead zone, while the real GetState
        /// applies an independent-axes dead zone by default.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) => s_states.GetValueOrDefault(playerIndex);

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) =>
            s_vibration[playerIndex] = (leftMotor, rightMotor);
    }
}
