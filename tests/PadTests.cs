/*
 * Plugs, unplugs and presses virtual pads through Run names such as plug1, pad1.A and pad1.LX=1,
 * then checks how pads are handed to ducks, how GamePad reads Imports.pads, and the input
 * manager's platform check. Pad numbers map to ducks, with pad1 driving duck 0, and a pad that
 * comes back gets its old InputDevice again.
 */
using System;
using System.IO;
using InControl;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// Pads and XInput through the start, and the branches that the pads' hand-out rests on.
public class PadTests : SceneTest
{
	/// <summary>
	/// Whether the named prompt under the duck's prompts object is active.
	/// </summary>
	static bool Shown(int duck, string prompt) => Duck(duck).transform.Find("prompts").Find(prompt).gameObject.activeSelf;

	[Fact]
	public void PadsJoinPlayAndComeBackToTheirDuck()
	{
		Run(40);
		Run(2, "plug1");
		Assert.True(GameFlow.IsGamepadMode());
		Assert.True(Shown(0, "join"));
		// Duck 0 offers join while duck 1, with no pad, shows disconnect.
		Assert.True(Shown(1, "disconnect"));
		Run(2, "pad1.A");
		Assert.True(Duck(0).IsInGame());
		Assert.False(Shown(0, "join"));
		Run(1, "pad1.RT");
		Run(20, "pad1.RT");
		Assert.Matches("duck0 plays (thud|pickup)", output.ToString());
		// RT held 21 steps grabs; B while still holding glues.
		Run(1, "pad1.RT", "pad1.B");
		Run(60);
		Assert.Equal(1, Duck(0).GetThingsConstructed());
		float hand = Duck(0).transform.Find("hand1").position.y;
		// The trigger given as an axis value raises the hand as F does.
		Run(30, "pad1.LT=1");
		Assert.Equal(hand + 0.5f, Duck(0).transform.Find("hand1").position.y, 0.1);
		Run(1, "pad1.Up");
		Assert.Equal(1, Duck(0).GetNumEmotes());
		Run(60, "pad1.LX=1");
		Assert.InRange(Duck(0).transform.position.x, -6 + 2.3f, -6 + 2.45f);

		Run(1, "unplug1");
		Assert.True(Shown(0, "disconnect"));
		Vector3 p = Duck(0).transform.position;
		// An unplugged pad no longer moves its duck; plugging it back restores movement.
		Run(30, "pad1.LX=1");
		Assert.Equal(p.x, Duck(0).transform.position.x, 3);
		Run(30, "plug1", "pad1.LX=1");
		Assert.True(Duck(0).transform.position.x > p.x + 1);
	}

	[Fact]
	public void GamePadReadsAndShakesThePads()
	{
		Assert.False(GamePad.GetState(PlayerIndex.One).IsConnected);
		Run(1, "plug1", "pad1.A", "pad1.LX=-0.5", "pad1.RT");
		GamePadState state = GamePad.GetState(PlayerIndex.One);
		Assert.True(state.IsConnected);
		Assert.Equal(ButtonState.Pressed, state.Button(GamePadButton.A));
		Assert.Equal(ButtonState.Released, state.Button(GamePadButton.B));
		Assert.Equal(-0.5f, state.LeftStickX, 3);
		Assert.Equal(1, state.RightTrigger);
		Assert.False(GamePad.GetState(PlayerIndex.Two).IsConnected);
		GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.75f);
		// SetVibration stores both motor values in Imports.pads[0].
		Assert.Equal(0.25f, Imports.pads[0].leftMotor);
		Assert.Equal(0.75f, Imports.pads[0].rightMotor);
	}

	[Fact]
	public void APadPluggedBackGoesToItsOwnDuckAlone()
	{
		Run(1, "plug1", "plug2");
		InputDevice first = Duck(0).input, second = Duck(1).input;
		Assert.NotSame(first, second);
		Run(1, "unplug1");
		Run(1, "plug1");
		Assert.Same(first, Duck(0).input);
		Assert.Same(second, Duck(1).input);
		// Duck 2 stays without input until a third pad is plugged.
		Assert.Null(Duck(2).input);
		Run(1, "plug3");
		Assert.NotNull(Duck(2).input);
	}

	[Fact]
	public void AnUnjoinedPadsDuckStaysPut()
	{
		Run(1, "plug1");
		Run(60, "pad1.LX=1");
		// Without A the duck never joins and stays at -6.
		Assert.Equal(-6, Duck(0).transform.position.x, 3);
		Assert.False(Duck(0).IsInGame());
	}

	[Fact]
	public void TheManagerRefusesOnAnotherPlatform()
	{
		Fresh();
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		Imports.pads[0].connected = true;
		InputManager.Setup();
		InputManager.Update();
		// With pad 0 connected, setup on this platform adds no devices and writes its message to
		// the redirected error stream.
		Assert.Empty(InputManager.Devices);
		Assert.Contains("only works on Xbox One", errors.ToString());
	}
}
