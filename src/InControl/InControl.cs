/*
 * Declares the shared data shapes of the InControl and XInputDotNetPure namespaces: one interface
 * for reading a device control, one for listening for new bindings, a set of enums naming device
 * kinds, binding sources, input ranges, touch layout and log levels, and small structs carrying
 * native options, version numbers and log entries. None of these types holds logic; they only fix
 * the names and layouts other code passes around.
 */
using System;
using UnityEngine;
using XInputDotNetPure;
namespace InControl
{
	/// <summary>
	/// Implementers report a control's reading for a given device in two forms: a float value and a
	/// bool state.
	/// </summary>
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);

		bool GetState(InputDevice inputDevice);
	}
}
namespace InControl
{
	/// <summary>
	/// Enum members with no explicit values are numbered from 0 in the order written, so inserting
	/// or reordering members changes any stored numbers.
	/// </summary>
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource
	}
}
namespace InControl
{
	public enum BindingSourceRejectionType
	{
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}
}
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
namespace InControl
{
	public enum InputDeviceClass
	{
		Unknown,
		Keyboard,
		Mouse,
		Controller,
		Remote,
		FlightStick
	}
}
namespace InControl
{
	public enum InputDeviceStyle
	{
		Unknown,
		Xbox360,
		XboxOne,
		PlayStation2,
		PlayStation3,
		PlayStation4,
		PlayStationVita,
		PlayStationMove,
		Ouya,
		Steam,
		AppleMFi,
		AmazonFireTV,
		NVIDIAShield,
		NintendoWii,
		NintendoWiiU,
		NintendoSwitch,
		Vive,
		Oculus
	}
}
namespace InControl
{
	public enum InputRangeType
	{
		None,
		MinusOneToOne,
		OneToMinusOne,
		ZeroToOne,
		ZeroToMinusOne,
		OneToZero,
		MinusOneToZero,
		ZeroToNegativeInfinity,
		ZeroToPositiveInfinity,
		Everything
	}
}
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
namespace InControl
{
	public struct LogMessage
	{
		public string text;

		public LogMessageType type;
	}
}
namespace InControl
{
	/// <summary>
	/// Backed by ushort instead of int, so each value takes two bytes.
	/// </summary>
	public enum NativeDeviceTransportType : ushort
	{
		Unknown,
		USB,
		Bluetooth
	}
}
namespace InControl
{
	/// <summary>
	/// updateRate is a ushort, so it cannot exceed 65535.
	/// </summary>
	public struct NativeInputOptions
	{
		public ushort updateRate;

		public bool enableXInput;

		public bool preventSleep;
	}
}
namespace InControl
{
	/// <summary>
	/// Four unsigned 32-bit fields, one per part of a version number.
	/// </summary>
	public struct NativeVersionInfo
	{
		public UInt32 major;

		public UInt32 minor;

		public UInt32 patch;

		public UInt32 build;
	}
}
namespace InControl
{
	public enum TouchControlAnchor
	{
		TopLeft,
		CenterLeft,
		BottomLeft,
		TopCenter,
		Center,
		BottomCenter,
		TopRight,
		CenterRight,
		BottomRight
	}
}
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
namespace InControl
{
	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus,
		Mouse
	}
}
namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}
namespace InControl
{
	/// <summary>
	/// Reset clears the listener; Listen takes the options and a device and returns a
	/// BindingSource.
	/// </summary>
	public interface BindingSourceListener
	{
		void Reset();

		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}
}
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed,
		Released
	}
}
namespace XInputDotNetPure
{
	/// <summary>
	/// Four members, numbered 0 to 3 as One to Four.
	/// </summary>
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	}
}
