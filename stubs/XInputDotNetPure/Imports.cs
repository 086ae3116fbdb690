// Stand-in for the native XInput library, a device: four pads that the host plugs in, unplugs and sets.
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public class Pad
    {
        public bool connected;
        public GamePadState.RawState state;
        public float leftMotor, rightMotor;
    }

    public static class Imports
    {
        public static Pad[] pads = { new Pad(), new Pad(), new Pad(), new Pad() };

        // Writes the pad's state and returns 0 when it is plugged in, else ERROR_DEVICE_NOT_CONNECTED.
        public static uint XInputGamePadGetState(uint dwUserIndex, IntPtr pState)
        {
            if (dwUserIndex >= pads.Length || !pads[dwUserIndex].connected)
                return 1167;
            Marshal.StructureToPtr(pads[dwUserIndex].state, pState, false);
            return 0;
        }

        public static void XInputGamePadSetState(uint dwUserIndex, float leftMotor, float rightMotor)
        {
            pads[dwUserIndex].leftMotor = leftMotor;
            pads[dwUserIndex].rightMotor = rightMotor;
        }
    }
}
