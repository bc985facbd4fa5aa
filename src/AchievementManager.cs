/*
 * Runs achievements through Google Play Games. On Start it wires the optional landscape and
 * portrait buttons, activates the platform and signs the player in. Only a successful sign-in
 * fills allAchievements. checkAchievementState later reads its thresholds, while the progress
 * itself lives in the player profile. A failed sign-in in the menu scene hides the tip UI and
 * shows a popup whose callback quits the app. The window builds badges once from allAchievements
 * into badgesGrid, and hiding it destroys them so the next opening builds them again.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.Managers;
using Call911.Assets;
using Call911;
using LocalizationEditor;
using Assets.Scripts.General;

public class AchievementManager : Singleton<AchievementManager> {

	public GameObject badgesGrid;

	public GameObject achievementsWindow;
	public GameObject achievementsWindowMobile;

	public Button achievementButton;
	public Button backButton;

	public Button achievementButtonMobile;
	public Button backButtonMobile;
	/// <summary>
	/// Set only in the failed-authentication branch; nothing here clears it.
	/// </summary>
	internal bool isAuthenticationError;
	/// <summary>
	/// Catalogue keyed by achievement ID. It stays empty until authentication succeeds and is read
	/// by fillAchievements and checkAchievementState.
	/// </summary>
	public NiceDictionary <string, Achievement> allAchievements = new NiceDictionary <string, Achievement>();

	private void Start () {
		// Each button is optional, so either the landscape or the portrait pair may be unassigned.
		if (achievementButton)
			achievementButton.onClick.AddListener (showAchievements);
		if (backButton)
			backButton.onClick.AddListener (hideAchievementWindow);
		if (backButtonMobile)
			backButtonMobile.onClick.AddListener (hideAchievementWindow);
		if (achievementButtonMobile)
			achievementButtonMobile.onClick.AddListener (showAchievements);

		// Runs after the listeners are attached; the sign-in result arrives later in the
		// Authenticate callback.
		googlePlayGamesInit ();
	}

	//	iOS Achievement
	void gameCenterInit ()
	{
	}

	/// <summary>
	/// Inits the google play games.
	/// </summary>
	void googlePlayGamesInit ()
	{
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate makes Play Games the active Social platform, so Social.localUser and
		// Social.ReportProgress below go through it.
		GooglePlayGames.PlayGamesPlatform.Activate ();
	
		// Authentication
		Social.localUser.Authenticate ((bool success) => {
			Debug.Log("[Android] Google Play Games Service: On Authenticate");
			if (success) {
				loadAchievements();
				// The cast holds because Activate made the Play Games local user the active one.
				var pgsPlayer = (GooglePlayGames.PlayGamesLocalUser)Social.localUser;
				pgsPlayer.GetStats((rc,stats)=> 
					{
						// Accepts Success and any status code ordered below it; the stats are only
						// logged.
						if (rc <= GooglePlayGames.BasicApi.CommonStatusCodes.Success && stats.HasDaysSinceLastPlayed())
					{	
						Debug.Log("It has been " + stats.DaysSinceLastPlayed + " days");
					}else
					{
						Debug.LogWarning ("Cannot get stats!");
					}
					}
				);
			}
			else
			{
				Debug.Log("Google Play Game Services: error during authentication");
				//show popup
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.Equals ("Menu") && Singleton<TipManager>.instance) {
					// Only one of the two tips needs to exist; each existing tip and the four loader
					// objects are then switched off.
					if (Singleton<TipManager>.instance.tip || Singleton<TipManager>.instance.tipMobile) {//disable tip
						if (Singleton<TipManager>.instance.tip)
							Singleton<TipManager>.instance.tip.SetActive (false);
						if (Singleton<TipManager>.instance.tipMobile)
							Singleton<TipManager>.instance.tipMobile.SetActive (false);
						Singleton<TipManager>.instance.loader.SetActive (false);
						Singleton<TipManager>.instance.loaderMobile.SetActive (false);
						Singleton<TipManager>.instance.abortButton.gameObject.SetActive (false);
						Singleton<TipManager>.instance.abortButtonMobile.gameObject.SetActive (false);
						Debug.Log ("Google Play Game Services: tip disabled");
					}
				}
				// The popup's callback quits the application, so after a failed sign-in the game
				// ends once it fires.
				Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("mobile.playgamesservice.authenticationerror2"), () => Application.Quit());
				Singleton<PopUpManager>.instance.cancelButton.gameObject.SetActive(false);
				isAuthenticationError = true;
			}
		});
	}

	/// <summary>
	/// Hides the achievement window and destroys items.
	/// </summary>
	private void hideAchievementWindow ()
	{
		// Picks the window for the current orientation; in any other mode no window changes, but
		// the badges are still destroyed.
		if (GameOrientation.current.Equals (GameOrientation.ORIENTATION_MODE.LANDSCAPE))
			Singleton<GUIMenuManager>.instance.changeStateWindow (achievementsWindow);
		else if (GameOrientation.current.Equals (GameOrientation.ORIENTATION_MODE.PORTRAIT))
			Singleton<GUIMenuManager>.instance.changeStateWindow (achievementsWindowMobile);
		// Emptying the grid lets fillAchievements rebuild the badges on the next opening, since it
		// only fills an empty grid.
		foreach (Transform child in badgesGrid.transform)	
		{
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Shows the achievements window.
	/// </summary>
	private void showAchievements ()
	{
		// When Preferences.showAchievements is false, a fixed English message is shown instead of
		// the window.
		if (Preferences.showAchievements) 
		{
			if (GameOrientation.current.Equals (GameOrientation.ORIENTATION_MODE.LANDSCAPE))
				Singleton<GUIMenuManager>.instance.changeStateWindow (achievementsWindow);
			else if (GameOrientation.current.Equals (GameOrientation.ORIENTATION_MODE.PORTRAIT))
				Singleton<GUIMenuManager>.instance.changeStateWindow (achievementsWindowMobile);
			fillAchievements ();
		}
		else
		{
			Singleton<PopUpManager>.instance.displayPopUp("Sorry, achievements are not yet available.");
		}
	}

	/// <summary>
	/// Fills the achievements.
	/// </summary>
	private void fillAchievements ()
	{
		// Opening again without hiding adds no duplicates. Before a successful sign-in
		// allAchievements is empty, so the grid stays empty.
		if (badgesGrid.transform.childCount == 0)
		{
			foreach (Achievement item in this.allAchievements.Values)
			{
				addAchievements (item);
			}
		}
	}

	/// <summary>
	/// Adds the achievements.
	/// </summary>
	/// <param name="item">Item.</param>
	private void addAchievements (Achievement item)
	{
		GameObject spawned = Singleton<PrefabsDatabase>.instance.Spawn ("BadgePanel");
		// Passing false keeps the prefab's local layout relative to the grid.
		spawned.transform.SetParent (badgesGrid.transform,false);
		Badge badge = spawned.GetComponent<Badge> ();
		// Keys are built from the ID; for example, achiv_valor gives achiv_valor_name and
		// achiv_valor_desc.
		badge.title.GetComponent<LocalizationEditor.LELocalize> ().localized_string_key = item.id+"_name";
		badge.description.GetComponent<LocalizationEditor.LELocalize> ().localized_string_key = item.id+"_desc";
		
		if (item.unlocked)
		{
			badge.imageBadge.gameObject.SetActive (true);
			badge.lightEffects.SetActive (true);
			// The sprite path comes from the ID; for example, achiv_valor loads
			// Achievements/achiv_valor.
			badge.imageBadge.sprite = Resources.Load<Sprite>("Achievements/" + item.id);
		}
		else
		{
			// Locked badges only hide the image; lightEffects keeps whatever state the prefab has.
			badge.imageBadge.gameObject.SetActive (false);
		}
	}
		
	/// <summary>
	/// Loads the achievements list.
	/// </summary>
	public void loadAchievements ()
	{
		// NiceDictionary.Add logs and skips an ID that is already present, so calling this twice
		// logs one error per ID instead of throwing.
		this.allAchievements.Add ("achiv_field", new Achievement ("achiv_field", 0));
		this.allAchievements.Add ("achiv_heart", new Achievement ("achiv_heart", 0));
		this.allAchievements.Add ("achiv_valor", new Achievement ("achiv_valor", 3));
		this.allAchievements.Add ("achiv_meritorius", new Achievement ("achiv_meritorius", 30));
		this.allAchievements.Add ("achiv_community", new Achievement ("achiv_community", 0));
		this.allAchievements.Add ("achiv_lifesaving", new Achievement ("achiv_lifesaving", 0));
		this.allAchievements.Add ("achiv_driving", new Achievement ("achiv_driving", 50));
		this.allAchievements.Add ("achiv_tactical", new Achievement ("achiv_tactical", 0));
		this.allAchievements.Add ("achiv_advanced", new Achievement ("achiv_advanced", 0));
		this.allAchievements.Add ("achiv_sacrefice", new Achievement ("achiv_sacrefice", 0));
		this.allAchievements.Add ("achiv_honor", new Achievement ("achiv_honor", 0));
		this.allAchievements.Add ("achiv_smile", new Achievement ("achiv_smile", 0));
		this.allAchievements.Add ("achiv_meds", new Achievement ("achiv_meds", 50));
		this.allAchievements.Add ("achiv_fires", new Achievement ("achiv_fires", 50));
		this.allAchievements.Add ("achiv_intern", new Achievement ("achiv_intern", 15));
	}

	/// <summary>
	/// Gets the statistic value.
	/// </summary>
	/// <returns>Current statistic value.</returns>
	/// <param name="stat_ID">Stat I.</param>
	public int getAchievementStat (string stat_ID)
	{
		return 0;
	}

	/// <summary>
	/// Sets the achievement stat.
	/// </summary>
	/// <param name="stat_ID">Stat I.</param>
	/// <param name="changeValue">Change value.</param>
	public void setAchievementStat (string stat_ID, int changeValue, string achivID)
	{
		// Maps the game ID to the platform ID through AchievementsHelper, then increments by
		// changeValue steps; the callback only logs.
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(AchievementsHelper.toMobileAchievementID[achivID], changeValue, (bool success) => {
			Debug.Log("Google Play Games Service " + success + ": On Increment By "+changeValue+" steps - id = "+ achivID);
		});
	}
		
	internal void unlockAchievement (string achivID)
	{
		// Progress 100.0 marks the achievement complete in Unity's Social API; the result is only
		// logged.
		Social.ReportProgress (AchievementsHelper.toMobileAchievementID [achivID], 100.0, (bool success) => {
			Debug.Log ("Google Play Games Service " + success + ": On Achievement Unlock - id = "+ achivID);
		});
	}

	/// <summary>
	/// Checks the state of the achievements and adds if it is unlocked.
	/// </summary>
	/// <param name="achivID">Achiv I.</param>
	/// <param name="changeValue">Change value.</param>
	public void checkAchievementState (string achivID, int changeValue = 0)
	{
		// Progress is read from and saved to the player profile only; nothing here reports to the
		// platform.
		Achievement achiv = PlayerProfileManager.profileInstance.getAchivBId (achivID);
		if (!achiv.getState ())
		{
			// A positive value adds progress. For example, with currentValue 45, changeValue 10
			// and a threshold of 50, the total becomes 55 and the achievement unlocks. Zero
			// unlocks at once, and a negative value changes nothing.
			if (changeValue > 0)
			{
				achiv.currentValue += changeValue;
				// The lookup throws NiceKeyNotFoundException if allAchievements lacks the ID, as
				// it does before a successful sign-in.
				if (achiv.currentValue >= this.allAchievements [achivID].valueCondition)
				{
					achiv.unlocked = true;
				}
			}
			else if (changeValue == 0)
			{
				achiv.unlocked = true;
			}
			// Saves whenever getState was false, even if no field changed.
			PlayerProfileManager.profileInstance.Save ();
		}
	}	
}
