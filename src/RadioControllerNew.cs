using UnityEngine;
using Call911.General;

/// <summary>
/// Plays the units' radio voices.
/// </summary>
public class RadioControllerNew : Singleton<RadioControllerNew>
{
	/// <summary>
	/// Plays the clip Audio/&lt;clipPrefix&gt;&lt;voiceId&gt;: the line clipPrefix ("rvoice_&lt;textid&gt;_") in
	/// the squad's voice ("voice1".."voice3").
	/// </summary>
	public void playSound(string clipPrefix, string voiceId)
	{
		AudioSource radio = GetComponent<AudioSource>();
		radio.clip = Resources.Load<AudioClip>("Audio/" + clipPrefix + voiceId);
		radio.Play();
	}
}
