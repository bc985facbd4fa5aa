/*
 * Tracks one achievement's id, target value and progress, and reads its unlocked state from Google
 * Play Games when it is constructed.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class Achievement{

	public string id;   
	public bool unlocked;
	internal int valueCondition = 0;
	public int currentValue = 0;
	public double percentCompleted = 0;

	public Achievement ()
	{

	}
	
	public Achievement(string id, int valueCondition = 0){
		this.id = id;
		this.valueCondition = valueCondition;
		unlocked = this.getState ();
	}
	
	public bool getState(){
		// Maps id through AchievementsHelper.toMobileAchievementID before querying, and stores the
		// result in unlocked.
		unlocked = PlayGamesPlatform.Instance.GetAchievement (AchievementsHelper.toMobileAchievementID[id]).IsUnlocked;
		Debug.Log ("Is achievement '" + id + "' unlocked: " + unlocked);
		return unlocked;
	}
}
