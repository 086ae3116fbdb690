/*
 * Registers its object with GameFlow so it shows only in gamepad mode or only in keyboard mode.
 */
using UnityEngine;

public class InputSpecificEnable : MonoBehaviour
{
	public bool gamepad_only = true;
	void Start()
	{
		if (gamepad_only)
			GameFlow.RegisterGamepadOnlyObject(gameObject);
		else GameFlow.RegisterKeyboardOnlyObject(gameObject);
	}
}
