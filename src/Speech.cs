/*
 * Shows a speech bubble and plays a matching clip. Each Be* call shows child 0 together with one
 * emotion child for one second and plays its clip at a pitch between 0.9 and 1.1. The pickup and
 * drown sounds only play audio and leave the images unchanged.
 */
using UnityEngine;

public class Speech : MonoBehaviour {

	public AudioClip happy_sound;
	public AudioClip sad_sound;
	public AudioClip angry_sound;
	public AudioClip alarmed_sound;
	public AudioClip drown_sound;
	public AudioClip pickup_sound;

	private float duration;
	private int active_img;

	private GameObject[] images; // 0: ambient, 1: happy, 2: sad, 3: alarmed, 4: angry

	// Use this for initialization
	void Start () {
		duration = 0;
		// Children are taken in hierarchy order, so the index of each image depends on how the
		// children are ordered in the scene.
		images = new GameObject[transform.childCount];
		for(int i = 0; i < transform.childCount; i++) { images[i] = transform.GetChild(i).gameObject; }
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down to 0 and stops there; once it reaches 0, all images are hidden.
		duration = Mathf.Max(duration - Time.deltaTime, 0);
		// active_img starts at 0, so nothing is shown until a Be* call sets duration above 0.
		for(int i = 0; i < images.Length; i++) images[i].SetActive(duration > 0 && (i == 0 || i == active_img));
	}

	void RandomisePitch(AudioSource src)
	{
		src.pitch = 1 + Random.Range(-0.1f, 0.1f);
	}
	public void BeHappy(AudioSource src)
	{
		// A new call restarts the one-second display and replaces any image still showing.
		duration = 1;
		active_img = 1;
		RandomisePitch(src);
		src.PlayOneShot(happy_sound);
	}

	public void BeSad(AudioSource src)
	{
		duration = 1;
		active_img = 2;
		RandomisePitch(src);
		src.PlayOneShot(sad_sound);
	}

	public void BeScared(AudioSource src)
	{
		duration = 1;
		active_img = 3;
		RandomisePitch(src);
		src.PlayOneShot(alarmed_sound);
	}

	public void BeAngry(AudioSource src)
	{
		duration = 1;
		active_img = 4;
		RandomisePitch(src);
		src.PlayOneShot(angry_sound);
	}

	public void PlayPickupSound(AudioSource src)
	{
		RandomisePitch(src);
		src.PlayOneShot(pickup_sound);
	}
	public void PlayDrownSound(AudioSource src)
	{
		RandomisePitch(src);
		src.PlayOneShot(drown_sound);
	}
}
