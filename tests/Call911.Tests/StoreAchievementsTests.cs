/*
 * Checks the extensions store, the achievements window, the rate-us prompt and the error report
 * mail from the menu. Every Unity log message received between construction and Dispose is
 * collected in logs. The tests use it to assert purchase failures and the Application.OpenURL
 * lines for the URLs the game opens. Duty plays an empty duty from the Continue button and returns
 * to the menu, which is what brings up the rate-us prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Call911.Example;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs M10 (extensions store), M11 (achievements), M15 (rate-us and the error mail), from the menu.</summary>
	public class StoreAchievementsTests : MenuTest
	{
		const string Store = "Canvas/ExtensionsWindow/";
		readonly List<string> logs = new List<string>();

		public StoreAchievementsTests()
		{
			EngineHost.Reset();
			Application.logMessageReceived += Logged;
		}

		public override void Dispose()
		{
			// logMessageReceived is a static event, so without unsubscribing this instance would
			// keep collecting later tests' messages.
			Application.logMessageReceived -= Logged;
			base.Dispose();
		}

		void Logged(string message, string stackTrace, LogType type) { lock (logs) logs.Add(message); }
		/// <summary>
		/// Returns a copy, so a caller can search it while new messages are still being added under
		/// the lock.
		/// </summary>
		string[] Logs() { lock (logs) return logs.ToArray(); }

		/// <summary>
		/// Each product panel has its own toggle, and its interactable flag shows whether the store
		/// reports the product as paid.
		/// </summary>
		static Toggle Toggle(string product) => GameObject.Find(Store + product + "/ActiveToggle").GetComponent<Toggle>();
		static void StartMenu() { MenuStartTests.StartMenu(); Click("Canvas/Tip/CloseTipButton"); }

		[Fact]
		public void StoreShowsTheListedPricesAndStaysUnpaidWhateverTheSettingsSay()
		{
			// PlayerPrefs claim the extension is active and bought, but the store has not marked
			// it paid. The toggle must stay locked, and buying must fail with PaymentDeclined.
			PlayerPrefs.SetInt("isFirstResponseDlc", 1);
			PlayerPrefs.SetInt("isFirstResponseDlcPurchased", 1);
			StartMenu();
			Click("Canvas/MainMenu/ExtensionsButton");

			Assert.Equal(new[] { "1.99", "USD", "2.99", "USD" }, new[] { "FirstResponse/Price", "FirstResponse/Currency",
				"SpecialResources/Price", "SpecialResources/Currency" }.Select(p => Text(Store + p)));
			Assert.False(Toggle("FirstResponse").interactable || Toggle("SpecialResources").interactable);
			Click(Store + "FirstResponse/ActiveToggle");
			Click(Store + "FirstResponse/BuyButton");
			Play.Frame();

			Assert.False(Toggle("FirstResponse").isOn);
			Assert.Contains("Purchase failed: first_response_dlc PaymentDeclined", Logs());
			Assert.False(GameContent.instance.isFirstResponseDLCActive());
			// The version label gets no suffix while the extension is inactive; after a paid
			// activation it reads 1.0 FR.
			Assert.Equal("1.0", Text(Store + "Version"));
		}

		[Fact]
		public void OnlyAProductTheStoreCallsPaidCanBeSwitchedOn()
		{
			StartMenu();
			// Marking the product paid before the window opens enables only its toggle.
			TestStore.MarkPaid("first_response_dlc");
			Click("Canvas/MainMenu/ExtensionsButton");

			Assert.True(Toggle("FirstResponse").interactable);
			Assert.False(Toggle("SpecialResources").interactable);
			Click(Store + "FirstResponse/ActiveToggle");
			Click(Store + "FirstResponse/BuyButton");
			Play.Frame();

			Assert.True(PreferencesEdit.instance.isFirstResponseDLC && PreferencesEdit.instance.isFirstResponseDlcPurchased);
			Assert.Equal(1, PlayerPrefs.GetInt("isFirstResponseDlc"));
			Assert.True(GameContent.instance.isFirstResponseDLCActive());
			Assert.Equal("1.0 FR", Text(Store + "Version"));
		}

		[Fact]
		public void AchievementsShowTheirBadgesAndWhatWasReported()
		{
			StartMenu();
			PlayGamesAchievement intern = PlayGamesPlatform.Instance.GetAchievement("<ACHIEVEMENT_ID_INTERN>");
			// The current steps are read first, so the assertion measures just the two that
			// setAchievementStat adds.
			int steps = intern.currentSteps;
			AchievementManager.instance.setAchievementStat("stat_downloadedMaps", 2, "achiv_intern");
			// unlockAchievement is non-public, so it is called through reflection.
			typeof(AchievementManager).GetMethod("unlockAchievement", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(AchievementManager.instance, new object[] { "achiv_advanced" });
			SceneManager.LoadScene("Menu"); // back from a shift
			Play.Settle();
			Click("Canvas/MainMenu/AchievementsButton");

			Assert.Equal(steps + 2, intern.currentSteps);
			Badge[] badges = AchievementManager.instance.badgesGrid.GetComponentsInChildren<Badge>();
			Assert.Equal(15, badges.Length);
			// Of the fifteen badges, only the unlocked one shows its image, whose sprite is named
			// after the achievement id.
			Assert.Equal(new[] { "achiv_advanced" }, badges.Where(b => b.imageBadge.gameObject.activeSelf).Select(b => b.imageBadge.sprite.name));

			Click("Canvas/AchievementsWindow/BackButton");
			Preferences.showAchievements = false;
			// The flag is restored in finally, so a failing click cannot leave achievements off
			// for later tests. With the flag off, the button shows a popup instead of the window.
			try { Click("Canvas/MainMenu/AchievementsButton"); }
			finally { Preferences.showAchievements = true; }
			Assert.Equal("Sorry, achievements are not yet available.", PopUpManager.instance.message.text);
			Assert.False(AchievementManager.instance.achievementsWindow.activeSelf);
		}

		/// <summary>A duty on the continue button's city, then Back to the menu.</summary>
		static void Duty()
		{
			Click("Canvas/MainMenu/ContinueButton");
			EngineHost.RunFor(1f);
			Click("UIRoot (Duty)/TopPanel/StartDutyButton");
			// Ending the duty directly skips playing it.
			Call911.Managers.GameManager.instance.endDuty();
			Click("UIRoot (Duty)/TopPanel/BackButton");
			EngineHost.RunFor(1f);
			Click("Canvas/Tip/CloseTipButton");
		}

		[Fact]
		public void RateUsAndTheErrorMail()
		{
			StartMenu();
			// There is no prompt at start. After one duty it appears and Later dismisses it; after
			// another, Rate opens a market URL. After a restart and a further duty, it no longer
			// appears.
			Assert.Null(GameObject.Find("Canvas/RateUs"));
			Duty();
			Click("Canvas/RateUs/AlertPanel/LaterButton");
			Duty();
			Click("Canvas/RateUs/AlertPanel/RateButton");
			Assert.Contains(Logs(), l => l.StartsWith("Application.OpenURL: market://details?id="));
			StartMenu();
			Duty();
			Assert.Null(GameObject.Find("Canvas/RateUs"));

			// The logged error is what the report mail must carry. Cancel opens no mail, and Ok
			// opens a mailto URL whose unescaped body holds the error with its log type, the game
			// version and the screen mode.
			Debug.LogError("a fault to report");
			Click("Canvas/MainMenu/CreditsButton");
			Click("Canvas/CreditsWindow/Credits/ReportButton");
			Click("Canvas/PopUp/AlertPanel/CancelButton");
			Assert.DoesNotContain(Logs(), l => l.StartsWith("Application.OpenURL: mailto:"));
			Click("Canvas/CreditsWindow/Credits/ReportButton");
			Click("Canvas/PopUp/AlertPanel/OkButton");
			string mail = Uri.UnescapeDataString(Logs().Last(l => l.StartsWith("Application.OpenURL: mailto:")));
			Assert.StartsWith("Application.OpenURL: mailto:support@studio.example?subject=Error report&body=Please Enter", mail);
			Assert.Contains("[Error]\na fault to report\n", mail);
			Assert.Contains("Game version: 1.0\n\nScreen mode: LANDSCAPE", mail);
		}
	}
}
