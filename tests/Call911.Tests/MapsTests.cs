/*
 * Drives the Menu scene through its map jobs: the own-city offer at start, the free-game city
 * search and its popups, and the upkeep of downloaded maps, which covers updating, deleting, an
 * empty download and an aborted one. StartMenu restarts the menu as a new process would and waits
 * for the own-city popup. OpenFreeGame declines that popup and opens the free game window, and
 * Search types a name and presses the search button. The assertions compare popup texts with
 * localized strings from LEManager. They also check files in the test data folder's Maps directory
 * and read back the offered choices through Listed.
 */
using System.IO;
using System.Linq;
using Call911.Example;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs M2 (own-city offer), M3 (city search) and M4 (map download and upkeep) in the Menu scene.</summary>
	public class MapsTests : MenuTest
	{
		/// <summary>
		/// Free is a path prefix ending in a slash, so child names such as CityField or
		/// SearchButton are appended to it. Ok is the alert panel's confirm button shared by the
		/// popups below.
		/// </summary>
		const string Free = "Canvas/FreeGameWindow/FreeGame/", Ok = "Canvas/PopUp/AlertPanel/OkButton";

		/// <summary>
		/// Takes the first Text label under each child of the popup's city container, in child
		/// order, so a test can compare the offered choices and then pick one with GetChild by the
		/// same index.
		/// </summary>
		static string[] Listed() => PopUpManager.instance.citiesContainer.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();

		/// <summary>The menu started and its tip closed, so the own-city lookup runs.</summary>
		static void StartMenu() { MenuStartTests.StartMenu(); Click("Canvas/Tip/CloseTipButton"); Until(() => PopUp() != null); }

		/// <summary>Past the own-city offer, in the free game window.</summary>
		static void OpenFreeGame() { StartMenu(); Click("Canvas/PopUp/AlertPanel/CancelButton"); Click("Canvas/MainMenu/FreeGameButton"); }

		/// <summary>
		/// With settle false the test regains control right after the click, which the abort step
		/// needs to catch the loader while the download is still under way.
		/// </summary>
		static void Search(string name, bool settle = true)
		{
			EngineHost.Type(GameObject.Find(Free + "CityField").GetComponent<InputField>(), name);
			Click(Free + "SearchButton");
			if (settle) Play.Settle();
		}

		[Fact]
		public void OwnCityIsOfferedDownloadedOnYesAndNotAskedAgainAfterNo()
		{
			StartMenu();
			// The localized message has a {1} placeholder filled with the determined city; with no
			// location granted the lookup is expected to name Green Ford.
			Assert.Equal(LEManager.Get("popup.message.determinedCity").Replace("{1}", "Green Ford"), PopUp());
			Click("Canvas/PopUp/AlertPanel/CancelButton");
			// Reloading the scene without StartMenu keeps the statics of the run, so a declined
			// offer must not reappear within the same process; the one-second wait gives the
			// lookup time to show a popup if it would.
			EngineHost.LoadScene("Menu");
			Play.Frames(1f);
			Assert.Null(PopUp());

			StartMenu(); // a new process asks again
			Click(Ok);
			Play.Settle();
			Assert.True(File.Exists(Data("Maps/61785451BCGsmall.png")));
			Assert.Contains("Green Ford", MenuStartTests.CityTags());

			MenuStartTests.StartMenu(); // the user allows location after the menu asked for it
			// The coordinates are set after the menu asked for location but before the tip closes,
			// so the lookup that starts on closing it uses them and names Washington.
			EngineHost.SetLocation(true, 38.8951f, -77.0364f);
			Click("Canvas/Tip/CloseTipButton");
			Until(() => PopUp() != null);
			Assert.Equal(LEManager.Get("popup.message.determinedCity").Replace("{1}", "Washington"), PopUp());
			Click(Ok);
			Play.Settle();
			// Accepting the offer downloads all four files that share the city id as a prefix: the
			// xml and three background images.
			Assert.Equal(4, Directory.GetFiles(Data("Maps"), "158368533*").Length);
		}

		[Fact]
		public void SearchDownloadsTheOnlyMatchOrTheOneChosenFromSeveralAndAnswersEmptyNameNearMissUnplayableNothingAndServerFailure()
		{
			OpenFreeGame();
			// A name with a single match downloads straight away, with no choice list.
			Search("Green Ford");
			Assert.True(File.Exists(Data("Maps/61785451.xml")));
			Assert.Contains("Green Ford", MenuStartTests.CityTags());
			// a reply whose node holds the city's tags names the same city
			MapDownloader.instance.StartCoroutine(MapDownloader.instance.parseXML(new StringReader("<osm><city><node id=\"61785451\"><tag k=\"name\" v=\"Green Ford\"/></node></city></osm>"), "Green Ford", "reply"));
			// Parsing a reply for a city that is already on disk ends in the re_map popup, with
			// the city's name in place of {1}.
			Play.Settle();
			Assert.Equal(LEManager.Get("popup.message.re_map").Replace("{1}", "Green Ford"), PopUp());

			Search("Washington");
			// Two matches are listed with their populations, and the second also with country and
			// region; clicking index 1 downloads that city, id 176287512, and leaves no popup
			// open.
			Assert.Equal(new[] { "Washington, population: 61350", "Washington, population: 13176, United States, Pennsylvania" }, Listed());
			EngineHost.Click(PopUpManager.instance.citiesContainer.GetChild(1).gameObject);
			Play.Settle();
			Assert.True(File.Exists(Data("Maps/176287512.xml")));
			Assert.Null(PopUp());

			Search("");
			Assert.Equal(LEManager.Get("popup.message.no_cityname"), PopUp());
			// A misspelt name gets the whatDidYouMean popup with the suggestion as the only
			// choice, and clicking it searches again, which yields the two Washington entries.
			Search("Washingtn");
			Assert.Equal(LEManager.Get("popup.message.whatDidYouMean"), PopUp());
			Assert.Equal(new[] { "Washington" }, Listed());
			EngineHost.Click(PopUpManager.instance.citiesContainer.GetChild(0).gameObject);
			Play.Settle();
			Assert.Equal(2, Listed().Length);
			Search("Stillwater Flats");
			Assert.Equal(LEManager.Get("popup.message.unplayableCity"), PopUp());

			// A name found only when towns are included gets the no_citiesSearchTowns popup. Ok
			// stores searchTowns in Preferences, ticks the toggle and repeats the search, which
			// then downloads the town's four files.
			Search("Pine Hollow");
			Assert.Equal(LEManager.Get("popup.message.no_citiesSearchTowns"), PopUp());
			Click(Ok);
			Play.Settle();
			Assert.True(Preferences.searchTowns && GameObject.Find("Canvas/FreeGameWindow/SearchTownsToggle").GetComponent<Toggle>().isOn);
			Assert.Equal(4, Directory.GetFiles(Data("Maps"), "201447390*").Length);
			// With town search already on, a name with no match ends in the plain no_citiesFound
			// popup.
			Search("Nowhere");
			Assert.Equal(LEManager.Get("popup.message.no_citiesFound"), PopUp());

			// An error element in the reply maps to the no_connection popup; the assert follows
			// StartCoroutine with no frame in between, so the popup must be set in the coroutine's
			// first synchronous step.
			MapDownloader.instance.StartCoroutine(MapDownloader.instance.parseXML(new StringReader("<osm><error>255</error></osm>"), "X", "reply"));
			Assert.Equal(LEManager.Get("popup.message.no_connection"), PopUp());
		}

		[Fact]
		public void OutdatedMapIsUpdatedDeletedMapIsGoneOtherCitysFilesStayAbortAndEmptyMapStopAndCampaignMapsAreFetched()
		{
			OpenFreeGame();
			string map = Data("Maps/150921582.xml");
			// Lowering the version attribute makes the stored map look outdated, so selecting the
			// city must offer an update that writes 3.4 back.
			File.WriteAllText(map, File.ReadAllText(map).Replace("version=\"3.4\"", "version=\"3.3\""));
			// Empty files are enough, because the test only checks that the update and the
			// deletion leave them alone even though their names start with this city's id.
			string[] other = { "1509215820.xml", "1509215820BCG.png" }; // a city whose id starts with this one
			foreach (string f in other) File.WriteAllText(Data("Maps/" + f), "");
			GameObject tag = GameObject.Find(Free + "CityList/Content/CityTag");
			// Hover, press, a short wait and a second hover make up the second hover that would
			// start the city; the outdated map interrupts it with the outdatedMap popup.
			EngineHost.Hover(tag);
			EngineHost.PressKey(KeyCode.Mouse0);
			Play.Frames(0.05f);
			EngineHost.Hover(tag);
			Assert.Equal(LEManager.Get("popup.message.outdatedMap"), PopUp());
			Click(Ok);
			Play.Settle();
			Assert.Contains("version=\"3.4\"", File.ReadAllText(map));
			// The 150921582* pattern also matches the other city's files, so the expected count is
			// this city's four files plus those.
			Assert.Equal(4 + other.Length, Directory.GetFiles(Data("Maps"), "150921582*").Length);

			Click(Free + "CityList/Content/CityTag/CloseButton");
			// Closing the tag asks first, naming the city. After Ok only the other city's files
			// remain, so removal matches the exact id and not the prefix.
			Assert.Equal(LEManager.Get("popup.message.remove").Replace("{1}", "Millbrook Harbor"), PopUp());
			Click(Ok);
			Assert.Equal(other, Directory.GetFiles(Data("Maps")).Select(Path.GetFileName).Order());

			MapDownloader.serviceAddr = dir; // a map service that answers an empty map
			// With serviceAddr pointing at the test folder, the request for city 42 reads a file
			// named after its query, which is written empty here.
			File.WriteAllText(Path.Combine(dir, "map?cityID=42"), "");
			MapDownloader.instance.downloadCity("42", "Empty");
			// downloadCity must stop on the empty map within five seconds. The default address is
			// restored before asserting, so the later search reaches the server again.
			Until(() => !MapDownloader.instance.isRunning, 5f);
			MapDownloader.serviceAddr = MapDownloader.serviceAddrDef;
			Assert.False(MapDownloader.instance.isRunning || TipManager.instance.loader.activeSelf);

			Click("Canvas/Tip/CloseTipButton"); // the tip the update opened; a new one comes with the abort button
			Search("Cedar Bend", false); // its images never come
			Text loader = TipManager.instance.loader.GetComponentInChildren<Text>();
			// The image_converting text shows that the map has arrived and its images are pending.
			// Aborting at that point must stop the download, hide the loader and leave the cache's
			// Maps folder empty.
			Until(() => loader.text == LEManager.Get("popup.loader.image_converting"));
			Click("Canvas/Loader/AbortButton");
			Assert.False(MapDownloader.instance.isRunning || TipManager.instance.loader.activeSelf);
			Assert.Empty(Directory.GetFiles(Path.Combine(dir, "cache", "Maps")));

			// The console's downloadcontent command must fetch every campaign level's map; Until
			// stops at twenty seconds, and Assert.All then names any file still missing.
			ConsoleManager.instance.switchButton_Click();
			EngineHost.Type(ConsoleManager.instance.inputField, "downloadcontent");
			Click("Console/Canvas/ConsolePanel/InputPanel/Button");
			string[] campaign = PlayerProfileManager.profileInstance.campaign.levelList.Select(s => Data("Maps/" + s.cityId + ".xml")).ToArray();
			Until(() => campaign.All(File.Exists));
			Assert.All(campaign, f => Assert.True(File.Exists(f), f));
		}
	}
}
