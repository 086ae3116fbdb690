/*
 * Lifts the sea object upward only while rising is on, which GameFlow switches on and off;
 * GetScore takes the sea's height above its starting position.
 */
using UnityEngine;

public class SeaControl : MonoBehaviour {

	public GameObject sea;
	private bool rising;
	private float RISE_SPEED = 0.2f;

	private Vector3 initialpos;

	// Use this for initialization
	void Start () {
		rising = false;
		initialpos = sea.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (!rising)
			return;
		//rise faster with time
		float speed = RISE_SPEED;
		// GetTimeInState restarts at 0 on each state change, so speed is 0.2, then 0.4 after 60 s,
		// then 0.8 after 120 s.
		if (GameFlow.GetTimeInState() > 60)
			speed *= 2;
		if (GameFlow.GetTimeInState() > 120)
			speed *= 2;
		Vector3 p = sea.transform.position;
		// Height is capped at 73.
		p.y = Mathf.Min(p.y + Time.deltaTime * speed, 73);
		sea.transform.position = p;
	}
	public void StartRising()
	{ 
		rising = true;
	}
	public void StopRising()
	{
		rising = false;
	}
	public void Reset()
	{
		sea.transform.position = initialpos;
	}
	public float GetSeaHeight()
	{
		return sea.transform.position.y;
	}
	public float GetBaseHeight()
	{
		return initialpos.y;
	}
}
