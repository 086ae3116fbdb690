// Stand-in for InControl's InputManager, written from its callers: the attached devices and the
// managers that find them.
using System;
using System.Collections.Generic;

namespace InControl
{
	public static class InputManager
	{
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;

		public static List<InputDevice> Devices = new List<InputDevice>();
		static List<InputDeviceManager> managers = new List<InputDeviceManager>();
		static bool isSetup;
		static ulong updateTick;

		// Once: enables the device managers.
		public static void Setup()
		{
			if (isSetup)
			{
				return;
			}
			isSetup = true;
			XboxOneInputDeviceManager.Enable();
		}

		public static void Update()
		{
			updateTick++;
			foreach (var manager in managers)
			{
				manager.Update(updateTick, UnityEngine.Time.deltaTime);
			}
			foreach (var device in Devices)
			{
				device.Update(updateTick, UnityEngine.Time.deltaTime);
			}
		}

		public static void AddDeviceManager<T>() where T : InputDeviceManager, new()
		{
			managers.Add(new T());
		}

		// The device reads as attached only once OnDeviceAttached has run, so that a pad plugged back
		// can be told from the one its player lost.
		public static void AttachDevice(InputDevice device)
		{
			Devices.Add(device);
			OnDeviceAttached?.Invoke(device);
			device.IsAttached = true;
		}

		public static void DetachDevice(InputDevice device)
		{
			Devices.Remove(device);
			device.IsAttached = false;
			OnDeviceDetached?.Invoke(device);
		}
	}

	// The script a scene holds to run InControl.
	public class InControlManager : UnityEngine.MonoBehaviour
	{
		void Awake()
		{
			InputManager.Setup();
		}

		void Update()
		{
			InputManager.Update();
		}
	}

	public static class Logger
	{
		public static void LogError(string text)
		{
			Console.Error.WriteLine(text);
		}
	}
}
