using UnityEngine;

public class BGMManager : MonoBehaviour {
	public static BGMManager instance;
	private AudioSource source;
	private string current;

	void Awake(){
		instance = this;
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Plays the named clip; the name already playing is left going.
	/// </summary>
	public void playBGM(string name){
		if(name == current && source.isPlaying) return;
		current = name;
		source.clip = Resources.Load<AudioClip>(name);
		source.Play();
		Debug.Log("playBGM:" + name);
	}

	public void Mute(){
		source.Stop();
		Debug.Log("BGM Mute");
	}
}
