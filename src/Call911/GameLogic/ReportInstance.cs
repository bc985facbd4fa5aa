using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Call911.GUI;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// One report of the duty: its type, place, on-site scene and after-action report.
	/// </summary>
	public class ReportInstance
	{
		public enum ResolveType { NONEYET, NOREACTION, TIMEOUT, RESOLVED }

		public ReportType ofType;
		public EventScene eventScene;
		/// <summary>
		/// The call it came from; null for a plain report.
		/// </summary>
		public Conversation conversation;
		public ResolveType wayResolved = ResolveType.NONEYET;
		public float timeLeftToReact;
		/// <summary>
		/// Reputation won when resolved, lost when failed.
		/// </summary>
		public float finalOpinion;
		public bool ignorable = true;
		public bool showAllHelpNeeded;
		public Sprite currentIcon;
		public double lat, lon;
		public string address = string.Empty;
		/// <summary>
		/// Lines of the after-action report.
		/// </summary>
		public List<string> reportEntries = new List<string>();
		public Dictionary<string, AARElement> AARspecials = new Dictionary<string, AARElement>();
		/// <summary>
		/// The open report window, or null.
		/// </summary>
		public ReportWindow reportWindow;

		public ReportInstance(ReportType ofType) {
			this.ofType = ofType;
			timeLeftToReact = ofType.timeToReact;
			finalOpinion = ofType.opinionEffect;
			currentIcon = ofType.iconSprite;
			eventScene = new EventScene();
			eventScene.reportInstance = this;
			if (ofType.scene != null)
				foreach (XmlElement element in ofType.scene.ChildNodes)
					eventScene.addElement(element.GetAttribute("id"), ScenarioConversations.newElement(element.Name, eventScene));
		}

		public string setAdress(string houseNo, string street) {
			address = houseNo + " " + street;
			return address;
		}

		/// <summary>
		/// Puts the report on the map at the city's place of that kind nearest the centre.
		/// </summary>
		public void setInCityCentre(string poiType) {
			CityData city = GameManager.instance.cityData;
			MapPlace centre = city.POIs[poiType].OrderBy(p => System.Math.Abs(p.lat - (city.ymin + city.ymax) / 2) + System.Math.Abs(p.lon - (city.xmin + city.xmax) / 2)).First();
			lat = centre.lat;
			lon = centre.lon;
			GameManager.instance.addReport(this);
		}

		/// <summary>
		/// Places this report up to the given number of degrees away from the other one.
		/// </summary>
		public void randomizeLocationNearSimple(ReportInstance near, float degrees) {
			lat = near.lat + UnityEngine.Random.Range(-degrees, degrees);
			lon = near.lon + UnityEngine.Random.Range(-degrees, degrees);
		}

		public void addReportEntry(string entry) {
			reportEntries.Add(entry);
		}
	}
}
