// The start: does the engine's part. It builds the game's scene on the engine stand-in and runs frames
// on what standard input says, a line `N WORD ...` at a time: the line's keys (KeyCode names) and pad
// inputs are held for N frames of 1/60 s. plugN and unplugN plug pad N (1 to 4) in and out;
// padN.A, padN.B, padN.Up, padN.Down, padN.Left and padN.Right hold its buttons, and padN.LX=v,
// padN.LY=v (-1 to 1), padN.LT=v and padN.RT=v (0 to 1) set its left stick and triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public static class Program
{
	static int frames;
	static GameState shown;

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0 && !words[0].StartsWith("#"))
				Run(int.Parse(words[0]), words.Skip(1));
		}
	}

	// The console that the game's pad manager is made for.
	public static void Start()
	{
		Engine.layerNames[8] = "Player";
		Engine.layerNames[9] = "Draggable";
		Application.platform = RuntimePlatform.XboxOne;
		Engine.RegisterScene("main", Scene.Build);
		Engine.RegisterScene("main_Draranix", Scene.Build);
		SceneManager.LoadScene("main_Draranix");
	}

	public static void Run(int count, IEnumerable<string> words)
	{
		List<KeyCode> keys = new List<KeyCode>();
		foreach (Pad pad in Imports.pads)
			pad.state = new GamePadState.RawState();
		foreach (string word in words) {
			if (word.StartsWith("plug") || word.StartsWith("unplug"))
				Imports.pads[word.Last() - '1'].connected = word.StartsWith("plug");
			else if (word.StartsWith("pad"))
				Hold(ref Imports.pads[word[3] - '1'].state, word.Substring(5).Split('='));
			else keys.Add(Enum.Parse<KeyCode>(word));
		}
		for (int i = 0; i < count; i++) {
			Engine.RunFrame(keys);
			if (++frames % 60 == 0 || GameFlow.GetGameState() != shown)
				Status();
		}
	}

	static void Hold(ref GamePadState.RawState state, string[] input)
	{
		float v = input.Length > 1 ? float.Parse(input[1]) : 1;
		switch (input[0]) {
			case "LX": state.sThumbLX = (short)(v * 32767); break;
			case "LY": state.sThumbLY = (short)(v * 32767); break;
			case "LT": state.bLeftTrigger = (byte)(v * 255); break;
			case "RT": state.bRightTrigger = (byte)(v * 255); break;
			default: state.wButtons |= (ushort)Enum.Parse<GamePadButton>(input[0]); break;
		}
	}

	static void Status()
	{
		shown = GameFlow.GetGameState();
		Console.WriteLine($"{Time.time:0.00}s {shown} sea={GameFlow.GetSeaHeight():0.00} black={BlackOut.GetAmount():0.00} gamepad={(GameFlow.IsGamepadMode() ? "on" : "off")}");
		foreach (BuilderController duck in Scene.ducks) {
			string pad = duck.input == null ? "" : duck.input.IsAttached ? " pad" : " pad-unplugged";
			Console.WriteLine($"  {duck.gameObject.name} {duck.transform.position} air={duck.GetAirLeft():0.00} {(duck.IsAlive() ? "alive" : "dead")}{pad}{(duck.IsInGame() ? " in-game" : "")}");
		}
	}
}
