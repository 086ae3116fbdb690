// Stand-in for XInputDotNetPure's GamePadState, written from its callers: one pad's state, read from
// XInput's raw packet.
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    // XInput's button bits.
    public enum GamePadButton : ushort
    {
        Up = 0x0001,
        Down = 0x0002,
        Left = 0x0004,
        Right = 0x0008,
        A = 0x1000,
        B = 0x2000
    }

    public struct GamePadState
    {
        // XInput's layout: the packet number, the button bits, two trigger bytes and four thumb shorts.
        [StructLayout(LayoutKind.Sequential)]
        public struct RawState
        {
            public uint dwPacketNumber;
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }

        readonly RawState raw;

        public GamePadState(bool isConnected, RawState rawState)
        {
            IsConnected = isConnected;
            raw = rawState;
        }

        public bool IsConnected { get; }

        public ButtonState Button(GamePadButton button)
        {
            return (raw.wButtons & (ushort)button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        // -1 to 1, and 0 to 1 for the triggers.
        public float LeftStickX => Math.Max(raw.sThumbLX / 32767f, -1);
        public float LeftStickY => Math.Max(raw.sThumbLY / 32767f, -1);
        public float LeftTrigger => raw.bLeftTrigger / 255f;
        public float RightTrigger => raw.bRightTrigger / 255f;
    }
}
