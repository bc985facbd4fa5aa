using UnityEngine;
using Call911.General;

/// <summary>
/// A container class for the menu audio.
/// </summary>
public class MenuAudio : Singleton<MenuAudio>
{
	void Start () {
	}

	void Update () {
	}

	internal void fadeout() {
		AudioSource[] audioSources = GetComponents<AudioSource> ();
		foreach (AudioSource audioSource in audioSources) {
			// The end time is an absolute AudioSettings.dspTime value in seconds, so one second from
			// now is dspTime + 1.
			audioSource.SetScheduledEndTime (AudioSettings.dspTime + 1);
			audioSource.loop = false;
		}
	}

	internal void fadein() {
		// Only AudioSources on this object are affected, not those on its children.
		AudioSource[] audioSources = GetComponents<AudioSource> ();
		foreach (AudioSource audioSource in audioSources) {
			audioSource.Play ();
			audioSource.loop = true;
		}
	}
}
