// Stand-in for InControl's InputDevice, written from its callers: a pad's controls, read on each update.
namespace InControl
{
	public abstract class InputDevice
	{
		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public bool IsAttached { get; internal set; }

		public InputControl Action1 { get; } = new InputControl();
		public InputControl Action2 { get; } = new InputControl();
		public InputControl LeftStickX { get; } = new InputControl();
		public InputControl LeftStickY { get; } = new InputControl();
		public InputControl LeftTrigger { get; } = new InputControl();
		public InputControl RightTrigger { get; } = new InputControl();
		public InputControl DPadUp { get; } = new InputControl();
		public InputControl DPadDown { get; } = new InputControl();
		public InputControl DPadLeft { get; } = new InputControl();
		public InputControl DPadRight { get; } = new InputControl();

		public abstract void Update(ulong updateTick, float deltaTime);
	}

	// Only BindingSourceListener names these.
	public class BindingSource
	{
	}

	public class BindingListenOptions
	{
	}
}
