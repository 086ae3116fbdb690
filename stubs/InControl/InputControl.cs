// Stand-in for InControl's InputControl, written from its callers: one button, stick axis or trigger
// of a device.
namespace InControl
{
	public class InputControl
	{
		public float Value { get; private set; }
		// The value at the update before.
		public float LastValue { get; private set; }
		public bool IsPressed => Value != 0;
		// On the update where it becomes pressed.
		public bool WasPressed => IsPressed && LastValue == 0;

		internal void UpdateWithValue(float value)
		{
			LastValue = Value;
			Value = value;
		}
	}
}
