/*
 * Holds game options and debug switches as static fields that any code can read directly. The
 * field initializers are only starting values. setDefaultPreferences overwrites most of them from
 * Unity PlayerPrefs, turning stored ints into bools with "> 0". Where a second argument is given
 * to GetInt or GetString, it is the value used when the key is absent. The two database names are
 * reset to fixed strings rather than read from PlayerPrefs. cityID and lastCityID are read only
 * while they are still null or empty, so a value assigned before the call is kept.
 */
using UnityEngine;
using Call911.General;
using Call911.GameLogic;

public class Preferences : Singleton<Preferences> {
	
	// debugger stuff
	public static bool showDebugger = false;
	public static bool showDebugLog = true;
	public static bool showTutorial = true;
	/// <summary>
	/// This starts at 3, but once setDefaultPreferences runs, a missing difficulty key gives 2.
	/// </summary>
	public static int difficulty = 3;//default 3
	public static string cityID;
	public static string lastCityID;
	public static bool drawRoads = false;
	public static bool showTexts = false;
	public static bool instantReports = false;
	public static bool instantCalls = false;
	public static string testConversation = "";
	public static bool alwaysFight = false;
	public static bool showOnSiteinstantly = false;
	public static bool validateTeams = false;
	/// <summary>
	/// setDefaultPreferences leaves currentScenario untouched.
	/// </summary>
	public static Scenario currentScenario;

	public static string reportsDB = "reportTypes7";
	public static string conversationsDB = "reportConversation5";

	public static bool preloadImages = false;
	public static bool autoOneAnswer = true;
	public static bool lockOrientation = true;
	public static bool moveByEdge = true;
	public static bool selfTalk = false;
	public static bool showTotd = true;
	public static bool isCareerMode = false;
	public static bool reimportConv = true;
	public static bool showAchievements = true;
	public static bool deselectPoliceAfterRequest = true;
	public static bool searchTowns = false;
	public static bool isFirstRun = true;

	public static void setDefaultPreferences(){
		// GetInt without a default returns 0 for a missing key, so this flag and the others read
		// that way become false unless a positive value is stored.
		showDebugger = PlayerPrefs.GetInt("showDebugger") > 0;
		showDebugLog = PlayerPrefs.GetInt("showDebugLog", 1) > 0;
		showTutorial = PlayerPrefs.GetInt("showTutorial", 1) > 0;
		if (cityID == null || cityID == string.Empty) {
			cityID = PlayerPrefs.GetString("cityID", "150921582");
		}
		if (lastCityID == null || lastCityID == string.Empty) {
			lastCityID = PlayerPrefs.GetString("lastCityID");
		}
		isCareerMode = PlayerPrefs.GetInt("isCareerMode", 0) > 0;
		showTexts = PlayerPrefs.GetInt("showTexts", 1) > 0;
		difficulty = PlayerPrefs.GetInt("difficulty", 2);
		instantReports = PlayerPrefs.GetInt("instantReports") > 0;
		instantCalls = PlayerPrefs.GetInt("instantCalls") > 0;
		testConversation = PlayerPrefs.GetString("testConversation", string.Empty);
		alwaysFight = PlayerPrefs.GetInt("alwaysFight") > 0;
		showOnSiteinstantly = PlayerPrefs.GetInt("showOnSiteinstantly") > 0;
		validateTeams = PlayerPrefs.GetInt("validateTeams", 1) > 0;

		reportsDB = "reportTypes7";
		conversationsDB = "reportConversation5";

		preloadImages = PlayerPrefs.GetInt("preloadImages", 1) > 0;
		autoOneAnswer = PlayerPrefs.GetInt("autoOneAnswer", 1) > 0;
		lockOrientation = PlayerPrefs.GetInt("lockOrientation", 1) > 0;
		moveByEdge = PlayerPrefs.GetInt("moveByEdge", 1) > 0;
		drawRoads = PlayerPrefs.GetInt("drawRoads", 0) > 0;
		selfTalk = PlayerPrefs.GetInt("selfTalk", 0) > 0;
		searchTowns = PlayerPrefs.GetInt("searchTowns", 0) > 0;
		// A missing key gives 1 here, so isFirstRun stays true until a stored value of 0 or less
		// is written under this key.
		isFirstRun = PlayerPrefs.GetInt("isFirstRun", 1)> 0;
		deselectPoliceAfterRequest= PlayerPrefs.GetInt("deselectPoliceAfterRequest", 1) > 0;
	}
}
