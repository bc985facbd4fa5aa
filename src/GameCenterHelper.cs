/*
 * Bridges Unity's Social achievement API and AchievementManager. LoadAchievements caches the
 * platform's achievements in a static list and then always asks AchievementManager to load. The
 * lookup methods search that cache and return false or 0 when it is null or lacks the id.
 */
using System.Collections.Generic;
using Call911.Managers;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterHelper
{
	public static List<IAchievement> gameCenterAchievements = null;

	public static void LoadAchievements()
	{
		Social.LoadAchievements( ( achievements ) => 
		{
			if ( achievements == null || achievements.Length == 0 ) 
			{
				// An empty result clears any earlier cache rather than keeping stale entries.
				gameCenterAchievements = null;
				Debug.Log ( "Error: no achievements found" );
			}
			else
			{
				Debug.Log ( "Got " + achievements.Length + " achievements" );

				gameCenterAchievements = new List<IAchievement>();
				foreach ( IAchievement achievement in achievements )
				{
					gameCenterAchievements.Add( achievement );
					Debug.Log("Load Game Center Achievement= " + achievement.ToString() + "; id= " + achievement.id );
				}
			}

			AchievementManager.instance.loadAchievements ();
		});
	}

	public static void IncrementAchievementBy( string ID, int value ) 
	{
		double originPercentCompleted = AchievementManager.instance.allAchievements [ID].percentCompleted;
		// The cast makes the division floating point; e.g. value 3 with valueCondition 10 gives a
		// step of 30, so 40 percent becomes 70.
		double stepProgress = ( double ) value / AchievementManager.instance.allAchievements [ID].valueCondition * 100;
		double fullProgress = originPercentCompleted + stepProgress;

		// Local progress changes only when the report succeeds; a total of 100 or more is clamped
		// to 100 and marked unlocked.
		Social.ReportProgress( AchievementsHelper.toMobileAchievementID[ID], fullProgress, (success) => 
			{
				if( success )
				{
					if( fullProgress < 100 )
					{
						AchievementManager.instance.allAchievements [ID].percentCompleted = fullProgress;
					} 
					else 
					{
						AchievementManager.instance.allAchievements [ID].percentCompleted = 100;
						AchievementManager.instance.allAchievements [ID].unlocked = true;
					}
				}
				Debug.Log( "Game Center Service " + success + ": On Increment By " + value + "; Step progress " + stepProgress + "; Full progress " + fullProgress + " steps - id = " + ID );
			});
	}

	public static bool IsAchievementUnlocked( string id ) 
	{
		if( gameCenterAchievements != null ) 
		{
			// A linear search that returns the first achievement with a matching id.
			foreach (IAchievement ach in gameCenterAchievements)
			{
				if ( ach.id ==  id ) 
				{
					return ach.completed;
				}
			}
		}
		return false;
	}
	
	public static double AchievementProgress( string id ) 
	{
		if( gameCenterAchievements != null ) 
		{
			foreach (IAchievement ach in gameCenterAchievements)
			{
				if ( ach.id ==  id ) 
				{
					return  ach.percentCompleted;
				}
			}
		}
		return 0;
	}
}
