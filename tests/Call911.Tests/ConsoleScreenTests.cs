/*
 * Runs in the Menu scene, opened fresh by the constructor, which also dismisses the tip. The
 * console test types commands and checks the replies, PlayerPrefs, the data folder files and the
 * switch to the Game scene. Debugger codes are entered in the free game's city search, and the
 * orientation button swaps to the mobile menus and back. The Print key writes a screenshot.
 */
using System.IO;
using Call911.GameLogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Call911.Tests.ConsoleInput;

namespace Call911.Tests
{
	/// <summary>Jobs M12 (developer console), M13 (screen layout, overlays) and M14 (screenshot) in the Menu scene.</summary>
	public class ConsoleScreenTests : MenuTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from the menu with the
		/// tip closed.
		/// </summary>
		public ConsoleScreenTests()
		{
			MenuStartTests.StartMenu();
			Click("Canvas/Tip/CloseTipButton");
		}

		static InputField Field => ConsoleManager.instance.inputField;

		[Fact]
		public void ConsoleRunsMenuCommandsInTheirBranchOrderGoesOnAfterAMissingArgumentAndRecallsTheLast()
		{
			Key(KeyCode.BackQuote);
			Assert.True(ConsoleManager.instance.consolePanel.gameObject.activeSelf);
			// "checkconventionmode" also holds "conventionmode": it only reports
			Assert.Equal("Convention Mode is now OFF", Run("checkconventionmode"));
			Assert.False(PlayerPrefs.HasKey("isConventionMode"));
			Assert.Equal("Convention Mode is now ON", Run("conventionmode"));
			Assert.Equal(1, PlayerPrefs.GetInt("isConventionMode"));
			Assert.Equal(240f, PlayerPrefs.GetFloat("dutyTimeDef"));
			// a Game-only command is unknown in the Menu
			Assert.Equal("Unknow command", Run("givemethemoney"));

			// no argument: the command is unknown and nothing changes
			Assert.Equal("Unknow command", Run("setdutytime"));
			// Without its argument setdutytime isn't recognized, so the value stays 240.
			Assert.Equal(240f, PreferencesEdit.instance.dutyTimeDef);
			Assert.Equal("dutyTimeDef is now 300", Run("setdutytime 300"));

			// the language set is the argument as typed, and must have its file
			Assert.Equal("Language: pl-PL", Run("changelangto pl-PL"));
			// One frame is needed before the menu texts show the new language.
			EngineHost.Frame();
			Assert.Equal("pl-PL", PlayerPrefs.GetString("language"));
			Assert.Equal("Wyjdź", Text("Canvas/MainMenu/QuitButton/Text"));
			// A language with no file is refused with this reply.
			Assert.Equal("xx language is not exists!", Run("changelangto xx"));

			Assert.Equal("All maps are unlocked.", Run("UnlockAllMaps"));
			Assert.DoesNotContain("<locked>true</locked>", File.ReadAllText(Data("PlayerProfile.xml")));
			Key(KeyCode.UpArrow);
			// Up arrow puts the last command back in the field, lower-cased.
			Assert.Equal("unlockallmaps", Field.text);

			Run("saveprefs");
			Assert.True(PlayerPrefs.HasKey("dutyTimeDef"));
			// Typed and sent with the panel's button; the frame after that lets the reply reach
			// the message text.
			EngineHost.Type(Field, "clearall");
			Click("Console/Canvas/ConsolePanel/InputPanel/Button");
			EngineHost.Frame();
			Assert.EndsWith("All saves has been deleted!", ConsoleManager.instance.message.text);
			// clearall empties the saved maps and the prefs file and locks the levels again.
			Assert.Empty(Directory.GetFiles(Data("Maps")));
			Assert.Empty(File.ReadAllLines(Data("PlayerPrefs.txt")));
			Assert.Contains("<locked>true</locked>", File.ReadAllText(Data("PlayerProfile.xml")));

			// Copies one city's map files from the map server's data folder, so startws can open
			// that city without a download.
			foreach (string file in Directory.GetFiles(Path.Combine(MapServer.Server.DefaultDataDir, "911maps/3.4/158368533")))
				File.Copy(file, Data("Maps/" + Path.GetFileName(file)));
			EngineHost.Type(Field, "startws");
			// Return submits startws: the Game scene opens in career mode for that city.
			Key(KeyCode.Return);
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.True(LevelData.careerMode);
			Assert.Equal("158368533", Preferences.cityID);
			Assert.Equal("Washington", Preferences.currentScenario.cityName);
		}

		[Fact]
		public void DebuggerCodesOverlaysOrientationButtonAndEscape()
		{
			Click("Canvas/MainMenu/FreeGameButton");
			// The city search field also takes debugger codes; showdebugger shows the overlay and
			// stores showDebugger = 1.
			EngineHost.Type(GameObject.Find("Canvas/FreeGameWindow/FreeGame/CityField").GetComponent<InputField>(), "showdebugger");
			Click("Canvas/FreeGameWindow/FreeGame/SearchButton");
			GameObject debugger = MobileDebuggerComponent.instance.debugger[0];
			Assert.True(debugger.activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt("showDebugger"));
			EngineHost.RunFor(1.1f);
			// After a little over a second the FPS readout shows a positive number.
			Assert.True(int.Parse(debugger.transform.Find("Fps").GetComponent<Text>().text) > 0);

			Click("Canvas/MainMenu/OrientationButton");
			// After the switch the mobile layouts replace the landscape menu and free game window.
			EngineHost.RunFor(0.6f);
			Assert.Equal("PORTRAIT", debugger.transform.Find("Orientation").GetComponent<Text>().text);
			Assert.Null(GameObject.Find("Canvas/MainMenu"));
			Assert.NotNull(GameObject.Find("Canvas/MainMenuMobile"));
			Assert.NotNull(GameObject.Find("Canvas/FreeGameWindowMobile/FreeGame/CityField"));

			// Escape closes the mobile free game window.
			Key(KeyCode.Escape);
			Assert.Null(GameObject.Find("Canvas/FreeGameWindowMobile"));
			// Switches back to landscape, then hidedebugger hides the overlay and stores
			// showDebugger = 0.
			Click("Canvas/MainMenuMobile/OrientationButton");
			Click("Canvas/MainMenu/FreeGameButton");
			EngineHost.Type(GameObject.Find("Canvas/FreeGameWindow/FreeGame/CityField").GetComponent<InputField>(), "hidedebugger");
			Click("Canvas/FreeGameWindow/FreeGame/SearchButton");
			Assert.False(debugger.activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt("showDebugger"));
		}

		[Fact]
		public void PrintKeyWritesAScreenshot()
		{
			Key(KeyCode.Print);
			string shot = Assert.Single(Directory.GetFiles(Data("Screenshots")));
			// the date follows the fixed prefix unchanged (an unquoted "t" in it once took the AM/PM letter)
			Assert.Matches(@"tor_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
			// 0x89 is the first byte of the PNG file signature.
			Assert.Equal(0x89, File.ReadAllBytes(shot)[0]);
		}
	}
}
