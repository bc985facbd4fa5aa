using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free game window: city search, with the choice to search towns too.
/// </summary>
public class SingleGameWindow : MonoBehaviour {

	public Toggle searchTownsToggle;

	void Start() {
		searchTownsToggle.isOn = Preferences.searchTowns;
	}

	public void setSearchTowns(bool value) {
		Preferences.searchTowns = value;
		PlayerPrefs.SetInt("searchTowns", value ? 1 : 0);
	}
}
