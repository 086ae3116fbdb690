/*
 * Keeps three audio channels (music, ambience and waves) that any code can start or stop through
 * static methods, without holding a reference to this component. Start copies the inspector clips
 * into static fields and takes the object's AudioSources as the channels. Start must run before
 * any Play method is called, because only StopMusic checks the sources first.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public AudioClip[] glue_sounds = new AudioClip[3];
	public AudioClip intro;
	public AudioClip loop;
	public AudioClip ambience;
	public AudioClip waves;

	private static AudioSource music_src;
	private static AudioSource ambient_src;
	private static AudioSource waves_src;

	public static AudioClip[] static_glue_sounds = new AudioClip[3];
	public static AudioClip static_intro;
	public static AudioClip static_loop;
	public static AudioClip static_ambience;
	public static AudioClip static_waves;

	public void Start()
	{
		// This object needs at least three AudioSource components, and their order decides which
		// one becomes music, ambience and waves.
		AudioSource[] srcs = GetComponents<AudioSource>();
		music_src = srcs[0];
		ambient_src = srcs[1];
		waves_src = srcs[2];

		// Exactly three glue clips are copied, so the inspector array must hold at least three
		// entries.
		for (int i = 0; i < 3; i++) {
			static_glue_sounds[i] = glue_sounds[i];
		}
		static_intro = intro;
		static_loop = loop;
		static_ambience = ambience;
		static_waves = waves;
	}

	public static void PlayIntroMusic()
	{
		music_src.Stop();
		music_src.clip = static_intro;
		music_src.loop = false;
		music_src.Play();
	}

	/// <summary>
	/// This works like PlayIntroMusic on the same source, but the clip repeats.
	/// </summary>
	public static void PlayLoopMusic()
	{
		music_src.Stop();
		music_src.clip = static_loop;
		music_src.loop = true;
		music_src.Play();
	}

	public static void StopMusic()
	{
		// Unity's implicit bool check skips sources that were never assigned or have been
		// destroyed.
		if (music_src)
			music_src.Stop();

		if (ambient_src)
			ambient_src.Stop();

		if (waves_src)
			waves_src.Stop();
	}

	public static void PlayAmbience()
	{
		ambient_src.Stop();
		ambient_src.clip = static_ambience;
		ambient_src.loop = true;
		ambient_src.Play();
	}

	public static void PlayWaves()
	{
		waves_src.Stop();
		waves_src.clip = static_waves;
		waves_src.loop = true;
		waves_src.Play();
	}

	public static AudioClip GetGlueSound()
	{
		// The integer form of Random.Range excludes the upper bound, so i is 0, 1 or 2.
		int i = Random.Range(0, 3);
		return static_glue_sounds[i];
	}
}
