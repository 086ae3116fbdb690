using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using InControl;

/// <summary>
/// Drives the phases and camera through static state shared by the static accessors. Statics
/// outlive a scene reload, so Start re-seeds what must begin fresh.
/// </summary>
public class GameFlow : MonoBehaviour
{

	private const int MAX_INPUT_SPECIFIC_ITEMS = 20;


	//Header Object that holds score UI elements
	public GameObject scorescreen;
	static private Text[] score_header = new Text[4];
	static private Text[] scores = new Text[4];



	static private float state_timer;



	//Keep track of game state
	static private GameState game_state = GameState.Invalid;



	//Array of builders, including null entries for unused controllers
	static private BuilderController[] builders = new BuilderController[4];
	public BuilderController[] ducks = new BuilderController[4];


	//flag to see if we should display gamepad ui
	static private bool gamepad_mode = false;

	//time (seconds) to spend in build state, before transitioning to game when it ends
	public float build_time = 30.0f;

	//used to track camera rotation
	static private Quaternion initialcam_ang;

	void Start()
	{
		// Zeroed here because a reload keeps the previous scene's timer value.
		state_timer = 0;

		//store main camera rotation for later
		initialcam_ang = Camera.main.transform.rotation;


		// Must be set before any switch to GAME or DEAD, since both call into it.
		sea_control = GetComponent<SeaControl>();

		//Start in Wait state to show title; transition to Build when all players in
		SwitchState(GameState.WAIT);

		//set up arrays of references to UI
		if (scorescreen)
		{
			for (int i = 0; i < 4; ++i)
			{
				// Expects children named "0" to "3", each holding a child named "text".
				score_header[i] = scorescreen.transform.Find("" + i).GetComponent<Text>();
				scores[i] = score_header[i].transform.Find("text").GetComponent<Text>();
				score_header[i].gameObject.SetActive(false); //start scorescreen off
			}
		}

		//set up builder array references (may have null entries in arrays between static/nonstatic versions)
		for (int i = 0; i < ducks.Length; ++i)
		{
			// Static methods read only this copy, never the inspector array.
			builders[i] = ducks[i];
		}


		InputManager.OnDeviceAttached += DeviceAttached;
		InputManager.OnDeviceDetached += DeviceDetached;


		//check for any already-connected controllers
		for (int i = 0; i < InputManager.Devices.Count; ++i)
		{
			// Pads already plugged in at start go through the same assignment as a new attach.
			DeviceAttached(InputManager.Devices[i]);
		}
	}
	/// <summary>
	/// One-way: nothing here turns gamepad mode off. Objects registered later get the right state
	/// from the Register methods.
	/// </summary>
	static private void EnableGamepadMode()
	{
		gamepad_mode = true;
		for (int i = 0; i < MAX_INPUT_SPECIFIC_ITEMS; ++i)
		{
			if (only_in_keyboard[i])
				only_in_keyboard[i].SetActive(false);
			if (only_in_gamepad[i])
				only_in_gamepad[i].SetActive(true);
		}
	}

	/// <summary>
	/// Three passes in order: first a builder whose lost device has the same Meta and Name (a
	/// replugged pad), then a builder with no device, then any builder whose device is detached.
	/// The third pass only meets non-null inputs, because the second already took the null ones. If
	/// no builder matches, the device is ignored.
	/// </summary>
	void DeviceAttached(InputDevice device)
	{
		for (int i = 0; i < builders.Length; ++i)
		{
			if (builders[i] && builders[i].input != null && !builders[i].input.IsAttached && builders[i].input.Meta == device.Meta && builders[i].input.Name == device.Name)
			{
				EnableGamepadMode();
				builders[i].input = device;
				return;
			}
		}
		for (int i = 0; i < builders.Length; ++i)
		{
			if (builders[i] && builders[i].input == null)
			{
				EnableGamepadMode();
				builders[i].input = device;
				return;
			}
		}
		for (int i = 0; i < builders.Length; ++i)
		{
			if (builders[i] && !builders[i].input.IsAttached)
			{
				EnableGamepadMode();
				builders[i].input = device;
				return;
			}
		}
	}

	void DeviceDetached(InputDevice device)
	{

	}



	static private SeaControl sea_control;


	// Update is called once per frame
	void Update()
	{

		state_timer += Time.deltaTime;

		//State machine transitions
		switch (game_state)
		{
			case GameState.WAIT:
				UpdateCamera();
				break;
			case GameState.BUILD:
				UpdateCamera();
				if (state_timer > build_time)
					SwitchState(GameState.GAME);
				break;
			case GameState.GAME:
				UpdateCamera();
				break;
			case GameState.DEAD:
				// Screen blacks out after 2 s, and the title reloads after 4 s.
				if (state_timer > 2)
				{
					BlackOut.black_out = true;
				}
				if (state_timer > 4)
				{
					//back to title
					SceneManager.LoadScene("main_Draranix");
				}
				break;
			// Alpha ramps 0 to 1 over the first second, holds until 8 s, then fades. At 8.5 s it
			// is 0.5, and at 9 s it is 0, which reloads the scene.
			case GameState.SCORE:
				{
					//wait some number of seconds in inactivity, then reset scene
					float f = Mathf.Clamp01(state_timer > 8 ? 1 + (8 - state_timer) : Mathf.Min(state_timer, 1));
					for (int i = 0; i < 4; ++i)
					{
						SetAlpha(score_header[i], f);
						SetAlpha(scores[i], f);
					}
					if (state_timer > 0 && f == 0)
					{
						SceneManager.LoadScene("main");
					}
				}
				break;
		}
		//Check for game over
		if (game_state != GameState.DEAD && game_state != GameState.SCORE)
		{
			// Breaks on the first living builder. Reaching the last index means none is alive, and
			// a null slot counts as not alive.
			for (int i = 0; i < builders.Length; ++i)
			{
				//Game over only when last player drops out (or isn't played at all)
				if (builders[i] && builders[i].IsAlive())
					break;
				if (i == builders.Length - 1)
					SwitchState(GameState.DEAD);
			}
		}
	}

	static public void SwitchState(GameState g)
	{
		if (game_state == GameState.SCORE)
		{
			//turn off scorescreen labels (after a reload, the old scene's labels are gone)
			for (int i = 0; i < 4; ++i)
			{
				if (score_header[i])
					score_header[i].gameObject.SetActive(false);
			}
		}

		// Repeating the current state keeps the timer running.
		if (game_state == g)
			return;
		game_state = g;

		// SeaControl and WaveSpawner read this as time spent in the state.
		state_timer = 0;

		switch (g)
		{
			case GameState.WAIT:
				AudioManager.StopMusic();
				BlackOut.black_out = false;
				BlackOut.SetAmount(1);
				AudioManager.PlayAmbience();
				break;
			case GameState.BUILD:
				AudioManager.PlayIntroMusic();
				break;
			case GameState.GAME:
				AudioManager.PlayLoopMusic();
				AudioManager.PlayWaves();
				sea_control.StartRising();
				break;
			case GameState.DEAD:
				sea_control.StopRising();
				break;
			case GameState.SCORE:
				//position and fade in score texts
				int num_in_game = 0;
				for (int i = 0; i < builders.Length; ++i)
				{
					if (builders[i])
						++num_in_game;
				}
				for (int i = 0; i < 4; ++i)
				{
					score_header[i].gameObject.SetActive(true);
					SetAlpha(score_header[i], 0);
					SetAlpha(scores[i], 0);
					SetScoreTextPos(score_header[i].rectTransform, i, num_in_game);
				}
				break;
		}
	}
	/// <summary>
	/// Places the labels by slot index, not by which slots are filled. A count of 0 or more than 4
	/// leaves them where they are, and with one player every label lands at the same spot.
	/// </summary>
	static void SetScoreTextPos(RectTransform t, int idx, int numplayers)
	{
		switch (numplayers)
		{
			case 1:
				t.localPosition = new Vector3(0, -120, 0);
				break;
			case 2:
				if (idx == 0)
					t.localPosition = new Vector3(-180, 120, 0);
				else if (idx == 1)
					t.localPosition = new Vector3(180, 120, 0);
				break;
			case 3:
				if (idx == 0)
					t.localPosition = new Vector3(-220, 180, 0);
				else if (idx == 1)
					t.localPosition = new Vector3(220, 180, 0);
				else if (idx == 2)
					t.localPosition = new Vector3(0, -60, 0);
				break;
			case 4:
				if (idx == 0)
					t.localPosition = new Vector3(-180, 180, 0);
				else if (idx == 1)
					t.localPosition = new Vector3(180, 180, 0);
				else if (idx == 2)
					t.localPosition = new Vector3(-180, -60, 0);
				else if (idx == 3)
					t.localPosition = new Vector3(180, -60, 0);
				break;
		}
	}
	void SetScoreTexts()
	{

	}
	static void SetAlpha(Text t, float a)
	{
		Color c = t.color;
		c.a = a;
		t.color = c;
	}


	//keeps all alive players in view
	static void UpdateCamera()
	{
		//we're going to spread from the average position of all players
		Vector3 p = new Vector3(0, 0, 0); //position of alive players only - if empty, we'll default to p2
		// Averaged over the filled slots.
		Vector3 p2 = new Vector3(0, 0, 0); //position of all players in game (even dead ones)
		int num_in_game = 0;
		int num_filled = 0;
		for (int i = 0; i < builders.Length; ++i)
		{
			if (!builders[i])
				continue;
			++num_filled;
			p2 += builders[i].transform.position;
			if (!builders[i].IsInGame())
				continue;
			++num_in_game;
			p += builders[i].transform.position;
		}
		// Gives NaN when no one is in game, but p2 replaces p in that case.
		p /= num_in_game;
		p2 /= num_filled;
		//get max distance from all players
		float max_dist = 0;
		for (int i = 0; i < builders.Length; ++i)
		{ //loops through all players, skipping null ones
			//if there are no alive players left, check distance to all ducks
			//otherwise, we only check distance to alive ducks
			if (builders[i] && (num_in_game == 0 || builders[i].IsInGame()))
				max_dist = Mathf.Max(Vector3.Magnitude(builders[i].transform.position - (num_in_game == 0 ? p2 : p)), max_dist);
		}

		// 1 / 1 is the integer 1, so the value is unchanged.
		max_dist = Mathf.Pow(max_dist, 1 / 1);
		if (max_dist == 0)
			max_dist = 1;

		//distance from ducks
		float min_dist = 8;
		// With the farthest player 5 units from the centre, the camera sits 13 units back.
		float d = max_dist + min_dist;

		// The camera backs off along its starting view line, and its rotation never changes.
		Vector3 cam_ang = initialcam_ang * -Vector3.forward;

		Vector3 target_pos = (num_in_game == 0 ? p2 : p) + cam_ang * d;

		// Per-frame lerp factor, about 0.0083 at 60 fps, so the easing depends on frame rate.
		float speed = Time.deltaTime * 0.5f;
		if (num_in_game == 1)
		{
			speed *= 5;
		}

		//first frame of game, update position instantly
		if (Time.time == 0)
		{
			// Time.time is 0 only on the first frame of the run, so later scene loads ease in.
			speed = 1;
		}
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, target_pos, speed);
	}
	static public bool IsGamepadMode()
	{
		return gamepad_mode;
	}
	static public float GetSeaHeight()
	{
		return sea_control.GetSeaHeight();
	}
	static public float GetScore()
	{
		// Score is how far the sea has risen since Start.
		return sea_control.GetSeaHeight() - sea_control.GetBaseHeight();
	}
	static public GameState GetGameState()
	{
		return game_state;
	}
	static public float GetTimeInState()
	{
		return state_timer;
	}


	//ui elements registering for gamepad/keyboard-specific activation
	static private GameObject[] only_in_gamepad = new GameObject[MAX_INPUT_SPECIFIC_ITEMS];
	static private GameObject[] only_in_keyboard = new GameObject[MAX_INPUT_SPECIFIC_ITEMS];
	/// <summary>
	/// Takes the first empty slot, and destroyed objects test false, so their slots are reused.
	/// With all 20 slots filled, the object is neither stored nor toggled.
	/// </summary>
	static public void RegisterGamepadOnlyObject(GameObject g)
	{
		for (int i = 0; i < MAX_INPUT_SPECIFIC_ITEMS; ++i)
		{
			if (only_in_gamepad[i])
				continue;
			only_in_gamepad[i] = g;
			g.SetActive(IsGamepadMode());
			return;
		}
	}
	static public void RegisterKeyboardOnlyObject(GameObject g)
	{
		for (int i = 0; i < MAX_INPUT_SPECIFIC_ITEMS; ++i)
		{
			if (only_in_keyboard[i])
				continue;
			only_in_keyboard[i] = g;
			g.SetActive(!IsGamepadMode());
			return;
		}
	}
}
