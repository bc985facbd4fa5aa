/*
 * Exercises the Game scene's save and load, several console commands and the import of custom
 * calls, on top of GameTest's started game. Console commands go through Run, their reply strings
 * are asserted, and Cash reads the on-screen label to show whether the level in memory changed.
 * The constructor points the cache at the test folder and makes that folder the working directory,
 * because the load button reads a relative path. Dispose restores the directory, clears
 * testConversation and deletes the imported custom call folder and the regenerated language file
 * before the base cleanup.
 */
using System;
using System.IO;
using Call911.Example;
using Call911.GameLogic;
using Call911.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Call911.Tests.ConsoleInput;

namespace Call911.Tests
{
	/// <summary>Jobs G9 (save and load, the game console) and G10 (custom calls) in the Game scene.</summary>
	public class SaveConsoleTests : GameTest
	{
		/// <summary>
		/// A field initializer runs before the constructor body, so this captures the directory
		/// before it is changed, and Dispose can restore it.
		/// </summary>
		readonly string cwd = Directory.GetCurrentDirectory();
		/// <summary>
		/// Imported custom calls land under the test binaries, outside the temp folder, so Dispose
		/// has to delete them itself.
		/// </summary>
		static readonly string custom = Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CustomCalls/custom1");

		public SaveConsoleTests()
		{
			Net.Ensure();
			Environment.SetEnvironmentVariable("CALL911_CACHE", Path.Combine(dir, "cache"));
			// LoadButton reads its file relative to the working directory.
			Directory.SetCurrentDirectory(dir);
		}

		public override void Dispose()
		{
			EngineHost.Reset();
			Directory.SetCurrentDirectory(cwd);
			Preferences.testConversation = string.Empty;
			if (Directory.Exists(custom))
				Directory.Delete(custom, true);
			File.Delete(Path.Combine(AppContext.BaseDirectory, "langRegen.txt"));
			base.Dispose();
		}

		/// <summary>
		/// Hides MenuTest's Click: it does not assert that the click landed, and it runs the game
		/// for a tenth of a second instead of one frame.
		/// </summary>
		static new void Click(string path) { EngineHost.Click(Find(path)); EngineHost.RunFor(0.1f); }
		/// <summary>
		/// The true argument includes inactive children, so the label is read even while its object
		/// is hidden.
		/// </summary>
		static string Cash => ManagmentManager.instance.cashButton.GetComponentInChildren<Text>(true).text;

		[Fact]
		public void ASavedLevelReloadsWithItsCashSquadsAndStatistics()
		{
			// SaveButton writes the changed live level to FreeGames under the city id. The money
			// command then changes the cash, so the load can be seen to restore 4321 along with
			// the other three values.
			LevelData level = StartGame().levelData;
			level.cash = 4321;
			level.squads.RemoveAt(0);
			level.statistics.reputation = 55;
			level.globalStatistics.dutiesDone = 3;
			Click(Duty + "TopPanel/SaveButton");
			string save = File.ReadAllText(Path.Combine(dir, "FreeGames/150921582.xml"));
			// The command adds one million, so 4321 becomes 1004321.
			Assert.Equal("1.000.000$ has been added.", Run("givemethemoney"));
			Assert.Equal("1004321$", Cash);

			Assert.Equal("Game has been loaded.", Run("loadg"));
			level = GameManager.instance.levelData;
			Assert.Equal(new[] { 4321, 2, 55, 3 }, new[] { level.cash, level.squads.Count, (int)level.statistics.reputation, level.globalStatistics.dutiesDone });
			Assert.Equal("4321$", Cash);

			// resetl deletes the save file and leaves a level whose cash differs from the saved
			// amount.
			Assert.Equal("Level has been reset.", Run("resetl"));
			Assert.False(File.Exists(Path.Combine(dir, "FreeGames/150921582.xml")));
			Assert.NotEqual(4321, GameManager.instance.levelData.cash);

			// LoadButton reads Assets/Resources/saveLevelData.txt relative to the working
			// directory, which the constructor set to the test folder.
			Directory.CreateDirectory("Assets/Resources");
			File.WriteAllText("Assets/Resources/saveLevelData.txt", save);
			Click(Duty + "TopPanel/LoadButton");
			Assert.Equal(4321, GameManager.instance.levelData.cash);
		}

		[Fact]
		public void InDutyResolveallTakesEveryReportOffTheMapAndTheTab()
		{
			LevelData level = StartGame().levelData;
			// Outside a duty the command is refused. After the duty starts, the label is compared
			// with level.cash, so it must track the level's current cash.
			Assert.Equal("Start duty to resolve reports!", Run("resolveall"));
			Click(Duty + "TopPanel/StartDutyButton");
			Run("givemethemoney");
			Assert.Equal(level.cash + "$", Cash);
			Run("addrep squadblock");
			Run("addrep squadblock");
			// The report count taken here must equal reportsDoneTotal after resolving, the tab
			// must be empty, and a further call answers No reports!.
			int reports = GameManager.instance.reportList.Count;

			Assert.Equal("All reports are resolved!", Run("resolveall"));
			Assert.Empty(GameManager.instance.reportList);
			Assert.Equal(0, Find(Duty + "ReportsTab/Scroll/Container").transform.childCount);
			Assert.Equal(reports, level.statistics.reportsDoneTotal);
			Assert.Equal("No reports!", Run("resolveall"));
		}

		[Fact]
		public void DownloadcityFetchesAMapQuietlyAndKeepsTheLevelsCity()
		{
			StartGame();
			PlayerProfileManager.profileInstance = new PlayerProfile(); // as the menu leaves it
			foreach (string id in new[] { "424242", "158368533" }) // an unknown id fails quietly, the next one downloads
			{
				Assert.Equal("Downloading city with id: " + id, Run("downloadcity " + id));
				// Up to 600 frames per id are allowed for the download to stop, and isRunning must
				// be false afterwards whether the download failed or succeeded.
				for (int i = 0; i < 600 && MapDownloader.instance.isRunning; i++)
					Play.Frame();
				Assert.False(MapDownloader.instance.isRunning);
			}
			Assert.True(File.Exists(Path.Combine(dir, "Maps/158368533BCGsmall.png")));
			// Downloading another city must not change the city of the level in play, and a repeat
			// request is answered as already existing.
			Assert.Equal("150921582", Preferences.cityID);
			Assert.Equal("City with id: 158368533 exists!", Run("downloadcity 158368533"));
		}

		[Fact]
		public void ARawCustomCallIsImportedAndRingsInTheNextShift()
		{
			// Starting the game consumes this copy: the file is emptied, the call is written to
			// custom1 and its texts are appended to langRegen.txt.
			string raw = Path.Combine(dir, "rawConversations.xml");
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Data/rawConversations.xml"), raw);
			StartGame();
			Assert.Equal(string.Empty, File.ReadAllText(raw));
			Assert.True(File.Exists(Path.Combine(custom, "custom1.xml")));
			Assert.Contains("\"call.custom1.scene.s1\": \"Loud neighbour\",", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "langRegen.txt")));

			Click(Duty + "TopPanel/StartDutyButton");
			Run("startcall custom1");
			// The call is answered with the first option twice and the duty is finished. The next
			// shift then rings a call with the same id but as a new object, so it is loaded again
			// for each shift.
			Conversation call = GameManager.instance.newCallButton.conversation;
			Assert.Equal("custom1", call.id);
			Click(Duty + "NewCallButton");
			Transform options = Find(Duty + "ReportWindow/TalkDetailsPanel/Options").transform;
			EngineHost.Click(options.GetChild(0).gameObject);
			EngineHost.Frame();
			EngineHost.Click(options.GetChild(0).gameObject);
			EngineHost.Frame();
			Run("finishd");
			Click(Duty + "DutySummary/OK");
			Click(Duty + "TopPanel/StartDutyButton");
			Assert.NotSame(call, GameManager.instance.newCallButton.conversation);
			Assert.Equal("custom1", GameManager.instance.newCallButton.conversation.id);

			// retestc imports the file again and rings the call as it now reads.
			File.WriteAllText(raw, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data/rawConversations.xml")).Replace("My neighbours", "Zoë's neighbours"));
			// The c1 element carries the edited text, which shows that retestc read the raw file
			// again.
			Run("retestc");
			Assert.StartsWith("Zoë's neighbours", GameManager.instance.newCallButton.conversation.getElementByID("c1").text);
		}
	}
}
