/*
 * Plays a grab clip at a random pitch, at most once every half second.
 */
using UnityEngine;

public class GrabSound : MonoBehaviour
{

	public AudioClip clip;
	private float playtime;
	private float MIN_PLAY_INTERVAL = 0.5f;
	public void PlayGrabSound(AudioSource src)
	{
		// playtime starts at 0, so calls in the first 0.5 s of play are ignored.
		if (Time.time - playtime < MIN_PLAY_INTERVAL)
			return;
		if (clip)
		{
			src.pitch = Random.Range(0.8f, 1.2f);
			src.PlayOneShot(clip);
			playtime = Time.time;
		}
	}
}
