using System;
using System.Collections.Generic;
using UnityEngine;
using Call911.GUI;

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
		public float finalOpinion;
		public bool ignorable = true;
		public bool showAllHelpNeeded;
		public Sprite currentIcon;
		public double lat, lon;
		public string address;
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
			currentIcon = ofType.iconSprite;
			eventScene = new EventScene();
			eventScene.reportInstance = this;
		}

		public string setAdress(string houseNo, string street) {
			address = houseNo + " " + street;
			return address;
		}

		public void setInCityCentre(string poiType) {
			// Placing at a city POI needs the map data of a later issue.
			throw new NotImplementedException();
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
