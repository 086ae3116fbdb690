// Stand-in for InControl's XboxOneInputDevice, written from its callers: one pad slot, read through
// XInput.
using XInputDotNetPure;

namespace InControl
{
	public class XboxOneInputDevice : InputDevice
	{
		readonly PlayerIndex playerIndex;

		public XboxOneInputDevice(uint joystickId)
		{
			playerIndex = (PlayerIndex)(joystickId - 1);
			Name = "Xbox One Controller";
			Meta = "Xbox One Device #" + joystickId;
		}

		public bool IsConnected => GamePad.GetState(playerIndex).IsConnected;

		public override void Update(ulong updateTick, float deltaTime)
		{
			GamePadState state = GamePad.GetState(playerIndex);
			Action1.UpdateWithValue(Pressed(state, GamePadButton.A));
			Action2.UpdateWithValue(Pressed(state, GamePadButton.B));
			LeftStickX.UpdateWithValue(state.LeftStickX);
			LeftStickY.UpdateWithValue(state.LeftStickY);
			LeftTrigger.UpdateWithValue(state.LeftTrigger);
			RightTrigger.UpdateWithValue(state.RightTrigger);
			DPadUp.UpdateWithValue(Pressed(state, GamePadButton.Up));
			DPadDown.UpdateWithValue(Pressed(state, GamePadButton.Down));
			DPadLeft.UpdateWithValue(Pressed(state, GamePadButton.Left));
			DPadRight.UpdateWithValue(Pressed(state, GamePadButton.Right));
		}

		static float Pressed(GamePadState state, GamePadButton button)
		{
			return state.Button(button) == ButtonState.Pressed ? 1 : 0;
		}
	}
}
