using UnityEngine;
using UnityEngine.UI;
using Call911.General;

/// <summary>
/// Text on this object: the game version and the add-ons switched on.
/// </summary>
public class VersionDisplay : MonoBehaviour {

	void Start () {
		setVersionInfo ();
	}

	public void setVersionInfo () {
		string info = Singleton<PreferencesEdit>.instance.gameVersion;
		if (Singleton<GameContent>.instance.isFirstResponseDLCActive ()) {
			info += " FR";
		}
		if (Singleton<GameContent>.instance.isSpecialResources ()) {
			info += " SR";
		}
		GetComponent<Text> ().text = info;
	}
}
