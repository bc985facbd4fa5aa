/*
 * Walks the main menu's other paths: the free game city list, the career window and its pages, the
 * continue button, the options window and the scrolling credits. Each step is a Play.Execute
 * command string run through Do, such as click, hover, drag, key or wait, with objects named by
 * scene path and a #2 suffix choosing a later object of the same name. StartMenu brings the menu
 * up as a new process would and declines the own-city offer, which leaves the main menu free.
 * AssertGameStarted checks the switch to the Game scene and which city and mode Preferences and
 * LevelData then hold.
 */
using System;
using System.IO;
using Call911.Example;
using Call911.GameLogic;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs M5 (free game), M6 (career), M7 (continue), M8 (options) and M9 (credits) in the Menu scene.</summary>
	public class MenuFlowsTests : MenuTest
	{
		/// <summary>
		/// Pages is the prefix for the career page objects, which are named City and City#2 in
		/// screensContainer order.
		/// </summary>
		const string Pages = "Canvas/CareerWindow/Pages/Content/", Ok = "Canvas/PopUp/AlertPanel/OkButton";

		/// <summary>
		/// Commands run in the order given, so a click that opens a window must come before any
		/// hover or click inside it.
		/// </summary>
		static void Do(params string[] commands) { foreach (string c in commands) Play.Execute(c); }

		/// <summary>The menu started, its tip closed and the own-city offer declined.</summary>
		static void StartMenu()
		{
			MenuStartTests.StartMenu();
			Do("click Canvas/Tip/CloseTipButton");
			// The three-second bound keeps a missing offer from stalling the test for the default
			// twenty seconds of Until.
			Until(() => PopUp() != null, 3f);
			Do("click Canvas/PopUp/AlertPanel/CancelButton");
		}

		static void AssertGameStarted(string cityId, bool career)
		{
			// Until gives up without failing, so the Assert.Equal on the scene name that follows
			// is what reports a game that never started.
			Until(() => SceneManager.GetActiveScene().name == "Game");
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(cityId, Preferences.cityID);
			Assert.Equal(career, LevelData.careerMode);
			// A career start must set currentScenario to the same city, and a free game must leave
			// it null.
			Assert.Equal(career ? cityId : null, Preferences.currentScenario?.cityId);
		}

		[Fact]
		public void FreeGameHoverPreviewsTheCityAndAgainStartsIt()
		{
			StartMenu();
			const string tag = "Canvas/FreeGameWindow/FreeGame/CityList/Content/CityTag";
			// One hover only previews the city: CityImage shows its name and replaces the default
			// loader sprite with the city's picture.
			Do("click Canvas/MainMenu/FreeGameButton", "hover " + tag);
			Assert.Equal("Millbrook Harbor", CityImage.instance.text.text);
			Assert.NotSame(CityImage.instance.defaultLoader, CityImage.instance.dest.sprite);

			// Pressing the mouse and hovering again counts as the second hover, which starts the
			// city in free mode.
			Do("key Mouse0", "hover " + tag);
			AssertGameStarted("150921582", false);
		}

		[Fact]
		public void CareerChoiceFillsThePagesWhichSwipeAndStartTheCity()
		{
			// A story save for the first city makes its page show Reset, and the reset later
			// removes this file.
			Directory.CreateDirectory(Data("Stories"));
			File.WriteAllText(Data("Stories/150921582.xml"), "<LevelData/>");
			StartMenu();
			Do("click Canvas/MainMenu/CareerButton", "click Canvas/CareerModeWindow/ShortButton");
			CityWindow window = GUIMenuManager.instance.cityWindow;
			Transform[] pages = { window.screensContainer.GetChild(0), window.screensContainer.GetChild(1), window.screensContainer.GetChild(2) };
			Assert.Equal(new[] { "San Francisco", "Washington", "New York" }, Array.ConvertAll(pages, p => p.Find("Title").GetComponent<Text>().text));
			// The first page's description joins the city text and the short-career text with a
			// blank line. Only the first city is unlocked, and only it has a save to reset.
			Assert.Equal(LEManager.Get("career.citydesc.150921582") + "\n\n" + LEManager.Get("career.citydesc.short"), pages[0].GetComponent<City>().description.text);
			Assert.Equal(new[] { false, true, true }, Array.ConvertAll(pages, p => p.Find("Locked").gameObject.activeSelf));
			Assert.Equal(new[] { true, false, false }, Array.ConvertAll(pages, p => p.Find("Reset").gameObject.activeSelf));

			// Dragging from the second page onto the first ends on page index 1, and Next and Prev
			// then step one page each way.
			Do("drag " + Pages + "City#2 " + Pages + "City");
			Assert.Equal(1, window.currentPage);
			Do("click Canvas/CareerWindow/NextButton");
			Assert.Equal(2, window.currentPage);
			Do("click Canvas/CareerWindow/PrevButton");
			Assert.Equal(1, window.currentPage);

			// Reset asks first, and Ok deletes the story file and hides the button. The second Ok
			// closes the popup that follows, and Start then opens the city in career mode with
			// careerShort set, as chosen by the Short button.
			Do("click " + Pages + "City/Reset");
			Assert.Equal(LEManager.Get("popup.message.resetSave"), PopUp());
			Do("click " + Ok);
			Assert.False(File.Exists(Data("Stories/150921582.xml")));
			Assert.False(pages[0].Find("Reset").gameObject.activeSelf);
			Do("click " + Ok, "click " + Pages + "City/Start");
			AssertGameStarted("150921582", true);
			Assert.True(LevelData.careerShort);
		}

		[Fact]
		public void CareerDownloadsAMissingMapRefusesALockedCityAndContinueWantsItsMap()
		{
			StartMenu();
			// Starting the second city with no map on disk fetches the map first; the wait ends
			// once the button shows the localized Start label again.
			Do("click Canvas/MainMenu/CareerButton", "click Canvas/CareerModeWindow/LongButton", "click " + Pages + "City#2/Start");
			Text start = GUIMenuManager.instance.cityWindow.screensContainer.GetChild(1).Find("Start/Text").GetComponent<Text>();
			Until(() => start.text == LEManager.Get("FreeGame.Button.Start"));
			Assert.True(File.Exists(Data("Maps/158368533BCGsmall.png")));
			Assert.Empty(MapDownloader.instance.finishedCoroutines); // the next download waits for its own three images
			Do("click Canvas/Tip/CloseTipButton");

			Do("click " + Pages + "City#2/Start");
			// With the map present, the second Start is refused because the city is locked. Unlock
			// then raises the number of unlocked levels in the saved profile to two, counted as
			// occurrences of the locked false element.
			Assert.Equal(LEManager.Get("popup.message.locked_city_mobile"), PopUp());
			Do("click " + Ok, "click " + Pages + "City#2/Unlock");
			Assert.Equal(2, File.ReadAllText(Data("PlayerProfile.xml")).Split("<locked>false</locked>").Length - 1);

			// Continue targets the first city, so without its map it answers no_map and stays in
			// the Menu scene.
			File.Delete(Data("Maps/150921582.xml"));
			Do("click Canvas/MainMenu/ContinueButton");
			Assert.Equal(LEManager.Get("popup.message.no_map"), PopUp());
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ContinueResumesTheLastCityInItsMode()
		{
			// Copying the second city's files from the server's data folder lets the free game
			// list both cities without a download.
			EngineHost.Reset();
			Directory.CreateDirectory(Data("Maps"));
			foreach (string file in Directory.GetFiles(Path.Combine(MapServer.Server.DefaultDataDir, "911maps/3.4/158368533")))
				File.Copy(file, Data("Maps/" + Path.GetFileName(file)));
			StartMenu();
			// A fresh profile labels Continue as the tutorial start, and it opens the first city
			// in career mode.
			Assert.Equal(LEManager.Get("Menu.button.startTutorial"), Text("Canvas/MainMenu/ContinueButton/Text"));
			Do("click Canvas/MainMenu/ContinueButton");
			AssertGameStarted("150921582", true);
			Do("click UIRoot (Duty)/TopPanel/StartDutyButton");
			GameManager.instance.endDuty();
			// Ending the duty, returning and then starting the second tag in free game makes that
			// city and mode the last ones played.
			Do("click UIRoot (Duty)/TopPanel/BackButton", "wait 1", "click Canvas/Tip/CloseTipButton", "click Canvas/MainMenu/FreeGameButton",
				"hover Canvas/FreeGameWindow/FreeGame/CityList/Content/CityTag#2", "key Mouse0", "hover Canvas/FreeGameWindow/FreeGame/CityList/Content/CityTag#2");
			AssertGameStarted("158368533", false);

			// a restart
			MenuStartTests.StartMenu();
			// After the restart, Continue resumes the free game city and not the earlier career
			// one.
			Do("click Canvas/Tip/CloseTipButton", "click Canvas/MainMenu/ContinueButton");
			AssertGameStarted("158368533", false);
		}

		[Fact]
		public void OptionsShowTheStoredChoicesAndStoreNewOnes()
		{
			EngineHost.Reset();
			// Stored difficulty 1 and medium scale must appear as the marked buttons when the
			// window opens.
			PlayerPrefs.SetInt("difficulty", 1);
			PlayerPrefs.SetInt("objectsScale", (int)ScaleHelper.SCALE.MEDIUM);
			PlayerPrefs.Save();
			StartMenu();
			const string w = "Canvas/CanvasOverlay/OptionsWindow/";
			Color active = new Color(0.29f, 0.067f, 0.086f);
			// A button counts as chosen only when its normal colour equals active exactly.
			Func<string, bool> marked = path => GameObject.Find(w + path).GetComponent<Button>().colors.normalColor == active;
			Do("click Canvas/MainMenu/OptionsButton");
			Assert.Equal(new[] { true, false, false, false, true, false }, Array.ConvertAll(new[] { "Difficulty/Level1", "Difficulty/Level2",
				"Difficulty/Level3", "Scale/SMALL", "Scale/MEDIUM", "Scale/BIG" }, p => marked(p)));

			// Level3 stores 3, so difficulty is kept as the level number. The second language
			// button switches to pl-PL, which is stored in PlayerPrefs and applied at once, so the
			// career label is already translated.
			Do("click " + w + "Difficulty/Level3", "click " + w + "Scale/BIG", "click " + w + "LanguagePanel/LanguageList/LanguageButton#2");
			Assert.True(marked("Difficulty/Level3") && !marked("Difficulty/Level1") && marked("Scale/BIG") && !marked("Scale/MEDIUM"));
			Assert.Equal(3, PlayerPrefs.GetInt("difficulty"));
			Assert.Equal((int)ScaleHelper.SCALE.BIG, PlayerPrefs.GetInt("objectsScale"));
			Assert.Equal("pl-PL", PlayerPrefs.GetString("language"));
			Assert.Equal("pl-PL", LEManager.CurrentLocSet);
			Assert.Equal("Kariera", Text("Canvas/MainMenu/CareerButton/Text"));
		}

		[Fact]
		public void CreditsScrollFromTheTopToTheEnd()
		{
			StartMenu();
			Do("click Canvas/MainMenu/CreditsButton");
			ScrollRect credits = GUIMenuManager.instance.creditsContainer;
			Assert.True(GUIMenuManager.instance.creditsWindow.activeSelf);
			// The credits open at the top, near 1, and scroll down over time: about halfway after
			// ten seconds and exactly 0 after twenty-one, so the scroll stops at the end.
			Assert.InRange(credits.verticalNormalizedPosition, 0.99f, 1f);
			EngineHost.RunFor(10f);
			Assert.InRange(credits.verticalNormalizedPosition, 0.4f, 0.6f);
			EngineHost.RunFor(11f);
			Assert.Equal(0f, credits.verticalNormalizedPosition);
		}
	}
}
