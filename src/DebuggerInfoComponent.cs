/*
 * Each frame, copies the sound and music volume values from the shared PreferencesEdit singleton
 * into two on-screen Text labels.
 */
using Call911.General;
using UnityEngine;
using UnityEngine.UI;

public class DebuggerInfoComponent : MonoBehaviour
{
    public Text soundVolumeText;
    public Text musicVolumeText;

    // Update is called once per frame
	void Update ()
	{
        soundVolumeText.text = Singleton<PreferencesEdit>.instance.soundVolume.ToString();
        musicVolumeText.text = Singleton<PreferencesEdit>.instance.musicVolume.ToString();
	}
}
