/*
 * Wraps native XInput calls. GetState copies a controller's raw state out of unmanaged memory into
 * a managed struct, and SetVibration passes the motor strengths straight through.
 */
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // The buffer is freed right after the struct is copied out.
            var rawStateBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GamePadState.RawState)));
            var result = Imports.XInputGamePadGetState((UInt32)playerIndex, rawStateBuffer);
            var packedState = (GamePadState.RawState)Marshal.PtrToStructure(rawStateBuffer, typeof(GamePadState.RawState));
            Marshal.FreeHGlobal(rawStateBuffer);
            // A zero return code is passed to the state as true.
            return new GamePadState(result == 0u, packedState);
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Imports.XInputGamePadSetState((UInt32)playerIndex, leftMotor, rightMotor);
        }
    }
}
