// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; nothing is heard, what plays is logged.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("Play " + (clip != null ? clip.name : "null"));
		}

		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;

		/// <summary>Plays the clip once at the point, from a source of its own.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
			Debug.Log("Play " + (clip != null ? clip.name : "null") + " at " + position);
	}
}
