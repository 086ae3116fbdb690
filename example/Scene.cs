// The game's scene, built in code on the engine stand-in, as the engine would load it. The values
// that an inspector would set are chosen so that each job can be seen.
using System;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public static BuilderController[] ducks;

	static readonly Color[] colours = { new Color(1, 0.9f, 0), new Color(0.2f, 0.6f, 1), new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.4f) };

	public static void Build()
	{
		int player = LayerMask.NameToLayer("Player"), draggable = LayerMask.NameToLayer("Draggable");

		// First, so that pads are read before the ducks read them.
		Make("incontrol", Vector3.zero).AddComponent<InControlManager>();

		GameObject camera = Make("camera", new Vector3(0, 7, -8));
		camera.transform.rotation = Quaternion.Euler(new Vector3(40, 0, 0));
		camera.AddComponent<Camera>();
		camera.AddComponent<BlackOut>().blackOutMat = new Material { name = "blackout" };

		GameObject sea = Make("sea", new Vector3(0, -10, 0));
		Box(Make("island", new Vector3(0, -10, 0)), new Vector3(20, 20, 20));
		Box(Make("rock", new Vector3(4, 0.5f, 4)), new Vector3(2, 1, 2));

		Material obj_mat = new Material { name = "obj_mat" }, outline_mat = new Material { name = "outline_mat" };
		ducks = new BuilderController[4];
		for (int i = 0; i < 4; i++)
			ducks[i] = Duck(i, new Vector3(-6 + 4 * i, 0, 0), player, obj_mat, outline_mat);

		Thing("crate", new Vector3(-6, 0.4f, 1.2f), draggable, obj_mat);
		Thing("plank", new Vector3(-4.8f, 0.4f, 0.8f), draggable, obj_mat);
		Thing("barrel", new Vector3(9, 0.4f, -3), draggable, obj_mat);
		Thing("driftwood", new Vector3(0, -10, -13), draggable, obj_mat);

		// The waves start at the island's right edge.
		GameObject wave = Make("wave", Vector3.zero);
		Box(wave, new Vector3(2, 4, 20)).isTrigger = true;
		wave.AddComponent<WaveDriver>();
		Engine.MakePrefab(wave);
		Make("wavespawner", new Vector3(9, 1, 0)).AddComponent<WaveSpawner>().wave_prefab = wave;

		GameObject scorescreen = Make("scorescreen", Vector3.zero);
		for (int i = 0; i < 4; i++) {
			GameObject header = Make("" + i, Vector3.zero, scorescreen.transform, typeof(RectTransform));
			header.AddComponent<Text>();
			Make("text", Vector3.zero, header.transform, typeof(RectTransform)).AddComponent<Text>();
		}

		Make("gamepad hint", Vector3.zero).AddComponent<InputSpecificEnable>().gamepad_only = true;
		Make("keyboard hint", Vector3.zero).AddComponent<InputSpecificEnable>().gamepad_only = false;

		GameObject game = Make("game", Vector3.zero);
		AudioManager audio = game.AddComponent<AudioManager>();
		audio.glue_sounds = new[] { Clip("glue1"), Clip("glue2"), Clip("glue3") };
		audio.intro = Clip("intro");
		audio.loop = Clip("loop");
		audio.ambience = Clip("ambience");
		audio.waves = Clip("waves");
		for (int i = 0; i < 3; i++)
			game.AddComponent<AudioSource>();
		game.AddComponent<SeaControl>().sea = sea;
		GameFlow flow = game.AddComponent<GameFlow>();
		flow.ducks = ducks;
		flow.scorescreen = scorescreen;
		flow.build_time = 30;
	}

	static BuilderController Duck(int idx, Vector3 position, int layer, Material obj_mat, Material outline_mat)
	{
		GameObject duck = Make("duck" + idx, position);
		duck.layer = layer;
		duck.AddComponent<Rigidbody>().mass = 0.1f;
		BoxCollider box = Box(duck, new Vector3(0.6f, 1, 0.6f));
		box.center = new Vector3(0, 0.5f, 0);
		duck.AddComponent<AudioSource>();
		Make("mesh", Vector3.zero, duck.transform);
		Make("hand1", new Vector3(0.4f, 0.25f, 0), duck.transform);
		Make("hand2", new Vector3(-0.4f, 0.25f, 0), duck.transform);

		Speech speech = Make("speech", new Vector3(0, 1.5f, 0), duck.transform).AddComponent<Speech>();
		foreach (string bubble in new[] { "ambient", "happy", "sad", "alarmed", "angry" })
			Make(bubble, Vector3.zero, speech.transform);
		speech.happy_sound = Clip("happy");
		speech.sad_sound = Clip("sad");
		speech.angry_sound = Clip("angry");
		speech.alarmed_sound = Clip("alarmed");
		speech.drown_sound = Clip("drown");
		speech.pickup_sound = Clip("pickup");

		Transform prompts = Make("prompts", new Vector3(0, 2, 0), duck.transform).transform;
		foreach (string prompt in new[] { "backing", "disconnect", "join" })
			Make(prompt, Vector3.zero, prompts);

		GameObject breath = Make("breath", new Vector3(0, 1.2f, 0), duck.transform);
		breath.AddComponent<Canvas>();
		breath.AddComponent<BreathBar>();
		Make("bar", Vector3.zero, breath.transform, typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(1, 0.1f);

		BuilderController builder = duck.AddComponent<BuilderController>();
		builder.playeridx = idx;
		builder.playercol = colours[idx];
		builder.obj_mat = obj_mat;
		builder.outline_mat = outline_mat;
		return builder;
	}

	// A draggable thing: a body, and a part that can be seen, grabbed and floated.
	static void Thing(string name, Vector3 position, int layer, Material obj_mat)
	{
		GameObject thing = Make(name, position);
		thing.layer = layer;
		thing.AddComponent<Rigidbody>().mass = 2;
		GameObject part = Make(name + " part", Vector3.zero, thing.transform);
		part.layer = layer;
		Box(part, new Vector3(0.8f, 0.8f, 0.8f));
		part.AddComponent<Renderer>().material = obj_mat;
		part.AddComponent<GrabSound>().clip = Clip("thud");
		part.AddComponent<FloatingObject>();
	}

	static GameObject Make(string name, Vector3 localPosition, Transform parent = null, params Type[] types)
	{
		GameObject g = new GameObject(name, types);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
