/*
 * Watches eight Xbox One controller slots and tells InputManager when each one connects or
 * disconnects. The constructor creates the devices and runs one Update to attach any that are
 * already connected. Later updates compare each device with its remembered flag, so attach and
 * detach fire only on a change.
 */
using System.Collections.Generic;

namespace InControl
{
	public class XboxOneInputDeviceManager : InputDeviceManager
	{
		const int maxDevices = 8;

		bool[] deviceConnected = new bool[maxDevices];

		public XboxOneInputDeviceManager()
		{
			// Device indices run from 1 to 8 here, while Update reads the list from position 0.
			for (var i = 1u; i <= maxDevices; i++)
			{
				devices.Add(new XboxOneInputDevice(i));
			}

			Update(0, 0.0f);
		}

		public override void Update(ulong updateTick, float deltaTime)
		{
			for (var i = 0; i < maxDevices; i++)
			{
				var device = devices[i] as XboxOneInputDevice;

				if (device.IsConnected != deviceConnected[i])
				{
					if (device.IsConnected)
					{
						InputManager.AttachDevice(device);
					}
					else
					{
						InputManager.DetachDevice(device);
					}

					deviceConnected[i] = device.IsConnected;
				}
			}
		}

		public override void Destroy()
		{
		}

		public static bool CheckPlatformSupport(ICollection<string> errors)
		{
			var platform = UnityEngine.Application.platform;

			if (platform != UnityEngine.RuntimePlatform.XboxOne)
			{
				errors.Add("XboxOneInputDeviceManager only works on Xbox One, not on " + platform + ".");
				return false;
			}

			return true;
		}

		/// <summary>
		/// On other platforms it logs each error and returns false, and it registers the manager
		/// only on Xbox One.
		/// </summary>
		static internal bool Enable()
		{
			var errors = new List<string>();

			if (!CheckPlatformSupport(errors))
			{
				foreach (var error in errors)
				{
					Logger.LogError(error);
				}

				return false;
			}

			InputManager.AddDeviceManager<XboxOneInputDeviceManager>();

			return true;
		}
	}
}
