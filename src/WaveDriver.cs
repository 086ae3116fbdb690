using UnityEngine;

public class WaveDriver : MonoBehaviour {
	/// <summary>
	/// Static, so one value sets the drift of every wave.
	/// </summary>
	public static float flood_speed = 0.05f;

	int draglayer, playerlayer;

	private float strength = 1;

	// Use this for initialization
	void Start () {
		draglayer = LayerMask.NameToLayer("Draggable");
		playerlayer = LayerMask.NameToLayer("Player");
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 p = transform.localPosition;
		p.x -= Time.deltaTime * flood_speed;
		transform.localPosition = p;

		//avoid long build times crushing the system with lots of old waves
		if (Camera.main.transform.position.x - transform.position.x > 60)
		{
			// Removes the wave once it is more than 60 units behind the camera in x.
			Destroy(this.gameObject);
		}
	}
	public void SetStrength(float s)
	{
		strength = s;
	}
	void OnTriggerEnter(Collider other)
	{
		//only affect draggable objects and players - don't want to apply forces to floating objects, for example
		if (other.gameObject.layer != draglayer && other.gameObject.layer != playerlayer)
			return;
		// Scaling the impulse by mass gives every body the same velocity change. A strength of
		// 0.5 adds 0.5 units/s both leftward and upward.
		Vector3 add = new Vector3(-1, 1, 0) * strength * other.attachedRigidbody.mass;
		other.attachedRigidbody.AddForce(add, ForceMode.Impulse);
	}
}
