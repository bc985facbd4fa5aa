// Stands in for the Google Play Games plug-in: a plain stand-in whose sign-in always succeeds and
// which keeps achievement progress in memory for this run.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;

		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, PlayGamesAchievement> achievements = new Dictionary<string, PlayGamesAchievement>();

		// Makes this platform Social.Active.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		internal static void Log(string message)
		{
			if (DebugLogEnabled)
			{
				Debug.Log("PlayGames: " + message);
			}
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		// An achievement nobody reported yet comes back locked.
		public PlayGamesAchievement GetAchievement(string id)
		{
			PlayGamesAchievement a;
			if (!achievements.TryGetValue(id, out a))
			{
				a = new PlayGamesAchievement();
				a.id = id;
				achievements[id] = a;
			}
			return a;
		}

		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			GetAchievement(id).currentSteps += steps;
			Log("increment " + id + " by " + steps);
			callback(true);
		}

		// Progress is a percentage, never lowered; 100 or more unlocks.
		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			PlayGamesAchievement a = GetAchievement(id);
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			Log("progress " + id + " = " + progress);
			callback(true);
		}

		// The achievements reported or queried this run.
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(achievements.Values.ToArray<IAchievement>());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGames: achievements UI (not shown)");
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public int currentSteps;

		public bool completed
		{
			get { return percentCompleted >= 100; }
		}

		public bool IsUnlocked
		{
			get { return completed; }
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			PlayGamesPlatform.Log("signed in");
			callback(true);
		}

		// The stand-in keeps no play history, so the days since the last play are unknown.
		public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
		{
			callback(authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, new PlayerStats());
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4
	}

	public class PlayerStats
	{
		public int DaysSinceLastPlayed = -1;

		public bool HasDaysSinceLastPlayed()
		{
			return DaysSinceLastPlayed >= 0;
		}
	}
}
