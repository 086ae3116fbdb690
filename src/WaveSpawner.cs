using UnityEngine;

public class WaveSpawner : MonoBehaviour {

	public GameObject wave_prefab;
	private float last_spawn_time;
	private int waves_spawned;
	private float time_between_waves;
	private float wave_strength;

	// Use this for initialization
	void Start () {
		time_between_waves = 7;
		// Far in the past, so the first wave spawns as soon as the 20 s delay ends.
		last_spawn_time = -1000;
		wave_strength = 0.1f;
		waves_spawned = 0;
	}
	
	// Update is called once per frame
	void Update () {
		//Only spawn during game state
		//only start spawning after 20s has passed
		if (GameFlow.GetGameState() != GameState.GAME)
			return;
		if (GameFlow.GetTimeInState() < 20)
			return;
		// Uses Time.time, so the interval is counted in app time rather than state time.
		if (Time.time - last_spawn_time > time_between_waves)
		{
			last_spawn_time = Time.time;
			GameObject g = Instantiate(wave_prefab, transform.parent);
			g.transform.position = transform.position;
			WaveDriver w = g.GetComponent<WaveDriver>();
			w.SetStrength(wave_strength);
			++waves_spawned;
			// Every fourth wave the interval shrinks by 1 s and strength rises by 0.2. After waves
			// 4, 8, 12 and 16 the interval is 6, 5, 4, then stays at 3. Strength is capped at 2.5.
			if (waves_spawned % 4 == 0)
				time_between_waves = Mathf.Max(time_between_waves - 1, 3);
			if (waves_spawned % 4 == 0)
				wave_strength = Mathf.Min(wave_strength + 0.2f, 2.5f);
		}
	}
}
