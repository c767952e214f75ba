/*
 * Loads an audio clip from Resources by name and plays it at the main camera's position.
 */
using UnityEngine;

public class SoundEffect {
	public static void Play(string clipName) {
		AudioClip clip =  Resources.Load(clipName, typeof(AudioClip)) as AudioClip;
		AudioSource.PlayClipAtPoint (clip, Camera.main.gameObject.transform.position);
	}
}
