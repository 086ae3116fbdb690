// Stand-in for InControl's InputDeviceManager, written from its callers: finds devices and attaches
// them to the InputManager.
using System.Collections.Generic;

namespace InControl
{
	public abstract class InputDeviceManager
	{
		protected List<InputDevice> devices = new List<InputDevice>();

		public abstract void Update(ulong updateTick, float deltaTime);

		public abstract void Destroy();
	}
}
