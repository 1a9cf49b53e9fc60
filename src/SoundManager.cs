using UnityEngine;

/// <summary>
/// The story's sounds: each child is an AudioSource named as the SoundOn and SoundOff actions name
/// it.
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager instance;

	void Awake()
	{
		instance = this;
	}

	public static void SoundAction(string name)
	{
		instance.transform.Find(name).GetComponent<AudioSource>().Play();
	}

	public static void SoundStopAction(string name)
	{
		instance.transform.Find(name).GetComponent<AudioSource>().Stop();
	}
}
