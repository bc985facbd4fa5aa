using UnityEngine;
using Call911.General;
using LocalizationEditor;

/// <summary>
/// Settings kept on the scene object, loaded from PlayerPrefs when it wakes up together with the
/// static Preferences.
/// </summary>
public class PreferencesEdit : Singleton<PreferencesEdit> {

	public string gameVersion;
	public int difficulty;
	// the console sets it here, the calls read it in Preferences
	public string testConversation { get { return Preferences.testConversation; } set { Preferences.testConversation = value; } }
	public float dutyTimeDef = 480.0f;
	public bool isConventionMode;
	public bool isRateUsEnabled = true;
	public bool quickQuotes;
	public ScaleHelper.SCALE scaleMode;
	public float soundVolume = 1.0f;
	public float musicVolume = 1.0f;

	// add-ons: switched on for play / bought
	public bool isFirstResponseDLC;
	public bool isSpecialResourcesDLC;
	public bool isFirstResponseDlcPurchased;
	public bool isSpecialResourcesDlcPurchased;

	protected override void InitializeSingleton() {
		loadPreferences();
	}

	public void loadPreferences() {
		Preferences.setDefaultPreferences();
		// Same values as in Preferences, under the names their callers use here.
		difficulty = Preferences.difficulty;

		dutyTimeDef = PlayerPrefs.GetFloat("dutyTimeDef", 480.0f);
		isConventionMode = PlayerPrefs.GetInt("isConventionMode", 0) > 0;
		isRateUsEnabled = PlayerPrefs.GetInt("isRateUsEnabled", 1) > 0;
		scaleMode = (ScaleHelper.SCALE)PlayerPrefs.GetInt("objectsScale", (int)ScaleHelper.SCALE.SMALL);
		isFirstResponseDLC = PlayerPrefs.GetInt("isFirstResponseDlc", 0) > 0;
		isSpecialResourcesDLC = PlayerPrefs.GetInt("isSpecialResourcesDlc", 0) > 0;
		isFirstResponseDlcPurchased = PlayerPrefs.GetInt("isFirstResponseDlcPurchased", 0) > 0;
		isSpecialResourcesDlcPurchased = PlayerPrefs.GetInt("isSpecialResourcesDlcPurchased", 0) > 0;
		if (PlayerPrefs.HasKey("language")) {
			LEManager.CurrentLocSet = PlayerPrefs.GetString("language");
		}
	}

	/// <summary>
	/// Writes the keys loadPreferences reads (difficulty is written where it is chosen).
	/// </summary>
	public void savePreferences() {
		PlayerPrefs.SetString("testConversation", testConversation);
		PlayerPrefs.SetFloat("dutyTimeDef", dutyTimeDef);
		PlayerPrefs.SetInt("isConventionMode", isConventionMode ? 1 : 0);
		PlayerPrefs.SetInt("isRateUsEnabled", isRateUsEnabled ? 1 : 0);
		PlayerPrefs.SetInt("objectsScale", (int)scaleMode);
		PlayerPrefs.SetInt("isFirstResponseDlc", isFirstResponseDLC ? 1 : 0);
		PlayerPrefs.SetInt("isSpecialResourcesDlc", isSpecialResourcesDLC ? 1 : 0);
		PlayerPrefs.SetInt("isFirstResponseDlcPurchased", isFirstResponseDlcPurchased ? 1 : 0);
		PlayerPrefs.SetInt("isSpecialResourcesDlcPurchased", isSpecialResourcesDlcPurchased ? 1 : 0);
		PlayerPrefs.Save();
	}
}
