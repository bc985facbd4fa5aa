/*
 * Handlers for main menu buttons. LoadScene starts the game on the city stored in
 * Preferences.cityID when its map file is on disk, otherwise shows a no-map popup; FindCity logs
 * the search, filters the typed name and starts MapDownloader's checkTranslator coroutine;
 * QuitGame exits unless convention mode is on.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using Call911.General;
using UnityEngine.UI;
using LocalizationEditor;
using Call911.Managers;

namespace Call911.GUI
{
	public class ButtonActions : MonoBehaviour
	{
		public Transform citiesList;
		[SerializeField] public Text cityField;

		private string VERSION = "3.4";
		private string serviceAddr = "http://maps.mapservice.example:8080";
		private string storageAddr = "http://maps.mapservice.example/911maps/";

		public void LoadScene(string name)
		{
			// The map is looked for at persistentDataPath/Maps/<cityID>.xml; any other scene name
			// also ends in the no-map popup.
			if (name == "Game" &&
				System.IO.File.Exists(Application.persistentDataPath + "/Maps/" + Preferences.cityID + ".xml"))
			{
				Call911.GameLogic.LevelData.careerMode = false;
				Singleton<GUIMenuManager>.instance.StartOnMap(Preferences.cityID);
			}
			else
			{
				Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_map"), null);
			}
		}

		public void SetCityName(string cityname)
		{
			Preferences.cityID = cityname;
		}

		public void FindCity()
		{
			GoogleAnalyticsV3.getInstance().LogEvent("MENU", "FINDMAP", cityField.text, 0);

			String cName = filterCityName(cityField.text);
			// A name recognised as a debugger code is consumed and no search starts.
			if (Singleton<MobileDebuggerComponent>.instance.checkDebuggerCode(cName))
			{
				return;
			}
			else if (cName != String.Empty)
			{
				StartCoroutine(Singleton<MapDownloader>.instance.checkTranslator(cName));
			}
			else
			{
				Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_cityname"), null);
			}
		}

		public void QuitGame()
		{
			if (!Singleton<PreferencesEdit>.instance.isConventionMode)
				Application.Quit();
		}



		private String filterCityName(string cityName)
		{
			// Keeps word characters, digits, spaces and hyphens; e.g. "New-York, NY!" becomes
			// "New-York NY".
			return Regex.Replace(cityName, "[^\\w\\d -]", String.Empty);
		}
	}
}
