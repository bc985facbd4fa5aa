using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Call911.Example;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>The map/content server stand-in, started once; the game reaches it through http_proxy,
	/// which must be set before the first web request of the process.</summary>
	public static class Net
	{
		static readonly int port = start();

		static int start()
		{
			int p = MapServer.Server.Start(MapServer.Server.DefaultDataDir, 0);
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + p);
			return p;
		}

		public static void Ensure() { _ = port; }
	}

	/// <summary>A test on the Menu scene: the server stand-in reached, a temp data folder and cache,
	/// the engine reset and the folder deleted at the end.</summary>
	public abstract class MenuTest : IDisposable
	{
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "call911-test-" + Guid.NewGuid().ToString("N"));
		protected string Data(string path) => Path.Combine(dir, "data", path);

		protected MenuTest()
		{
			Net.Ensure();
			UnityEngine.Random.InitState(911);
			Environment.SetEnvironmentVariable("CALL911_DATA", Path.Combine(dir, "data"));
			Environment.SetEnvironmentVariable("CALL911_CACHE", Path.Combine(dir, "cache"));
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			LEManager.CurrentLocSet = "en-US";
			Directory.Delete(dir, true);
		}

		protected static void Click(string path) { Assert.True(EngineHost.Click(GameObject.Find(path)), path); Play.Frame(); }
		protected static void Until(Func<bool> done, float seconds = 20f) { for (float t = 0; t < seconds && !done(); t += Time.FrameStep) Play.Frame(); }
		protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
		protected static string PopUp() => PopUpManager.instance.alertPanel.activeSelf ? PopUpManager.instance.message.text : null;
	}

	/// <summary>Job M1: the start to the main menu, driven through the example's Menu scene.</summary>
	public class MenuStartTests : MenuTest
	{
		/// <summary>A start as a new process makes it: fresh engine, and the statics a run keeps cleared.</summary>
		internal static void StartMenu()
		{
			EngineHost.Reset();
			Preferences.cityID = null;
			Preferences.lastCityID = null;
			TipManager.lastTipId = 0;
			RateUsComponent.dutyPlayed = false;
			NotificationHelper.isError = false;
			typeof(GUIMenuManager).GetField("checkip", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			Scenes.Register();
			EngineHost.LoadScene("Menu");
			Play.Settle();
		}

		// the flag is internal to the game's assembly
		static bool BundleLoaded() => (bool)typeof(AssetBundleManager).GetField("isLoaded", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(AssetBundleManager.instance);

		internal static string[] CityTags() => GUIMenuManager.instance.citiesList.Cast<Transform>()
			.Select(t => t.GetComponent<CityButton>().cityName).ToArray();

		[Fact]
		public void FirstStartMakesTheProfileAndDownloadsTheContentTheSecondLoadsThemAndListsTheMapsItHas()
		{
			StartMenu();

			string profile = File.ReadAllText(Data("PlayerProfile.xml"));
			Assert.Contains("<cityId>150921582</cityId>", profile);
			Assert.Contains("<cityId>158368533</cityId>", profile);
			Assert.All(new[] { "Career", "FreeGames", "Screenshots", "Stories" }, d => Assert.True(Directory.Exists(Data(d)), d));
			Assert.True(BundleLoaded());
			Assert.True(File.Exists(Data("Bundles/calls")));
			Assert.Equal(new[] { "150921582.xml", "150921582BCG.png", "150921582BCGbig.png", "150921582BCGsmall.png" },
				Directory.GetFiles(Data("Maps")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
			Assert.Equal(new[] { "Millbrook Harbor" }, CityTags());
			Assert.Equal(LEManager.Get("Menu.button.startTutorial"), GUIMenuManager.instance.continueButtonText.text);

			// the second start
			PlayerProfileManager.profileInstance.campaign.levelList[1].locked = false;
			PlayerProfileManager.profileInstance.Save();
			DateTime map = File.GetLastWriteTimeUtc(Data("Maps/150921582.xml")), bundle = File.GetLastWriteTimeUtc(Data("Bundles/calls"));
			foreach (string id in new[] { "158368533", "61785451" })
				foreach (string file in Directory.GetFiles(Path.Combine(MapServer.Server.DefaultDataDir, "911maps/3.4", id)))
					File.Copy(file, Data("Maps/" + Path.GetFileName(file)));
			File.WriteAllText(Data("Career/150921582.xml"), "<LevelData/>");
			PlayerPrefs.SetInt("showTutorial", 0);

			StartMenu();

			Assert.False(PlayerProfileManager.profileInstance.campaign.levelList[1].locked);
			Assert.True(BundleLoaded());
			Assert.Equal(map, File.GetLastWriteTimeUtc(Data("Maps/150921582.xml")));
			Assert.Equal(bundle, File.GetLastWriteTimeUtc(Data("Bundles/calls")));
			Assert.Equal(new[] { "Green Ford", "Millbrook Harbor", "Washington" }, CityTags());
			Assert.Equal(LEManager.Get("Menu.button.continue"), GUIMenuManager.instance.continueButtonText.text);
		}
	}
}
