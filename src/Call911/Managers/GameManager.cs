using System;
using System.Collections.Generic;
using UnityEngine;
using Call911.General;
using Call911.GameLogic;
using Call911.Police;
using Call911.Report;

namespace Call911.Managers
{
	/// <summary>
	/// Drives the "Game" scene: management, deployment and the timed duty over one city.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
		public LevelData levelData;
		public CityData cityData;
		public ReportsGenerator reportGenerator;
		public GameEvents gameEvents = new GameEvents();
		public TopPanel topPanel;
		public NewCallButton newCallButton;
		public GameObject dutySummary;

		public bool dutyMode;
		public bool deploymentMode;
		/// <summary>
		/// Seconds of duty left.
		/// </summary>
		public float timeLeft;
		/// <summary>
		/// Game time per real time; 0 pauses the game.
		/// </summary>
		public float gameSpeed = 1f;

		public PoliceBase SelectedPoliceTeam;
		/// <summary>
		/// The report shown in the report panel, null when none is.
		/// </summary>
		public ReportInstance DisplayedReport;

		public List<PoliceBase> policeList = new List<PoliceBase>();
		public List<ReportBase> reportList = new List<ReportBase>();
		public List<ReportInstance> queuedReportsList = new List<ReportInstance>();
		public List<ObjectBase> infastructureList = new List<ObjectBase>();

		/// <summary>
		/// Loads the city of Preferences.cityID, scans its roads into the path finder, then loads
		/// the level; the management screen shows it from its Start.
		/// </summary>
		protected override void InitializeSingleton()
		{
			cityData = new CityData();
			cityData.LoadMapOpt();
			AstarPath astar = FindObjectOfType<AstarPath>();
			(astar.graphs[0] as RoadGraph).cityData = cityData;
			astar.Scan();
			levelData = LevelData.Load();
		}

		public float getGameTimeDelta()
		{
			return Time.deltaTime * gameSpeed;
		}

		/// <summary>
		/// World position of a map point, as RoadGraph places its nodes (Int3 = world * 1000).
		/// </summary>
		public Vector3 latLonToVect(double lat, double lon)
		{
			return new Vector3((float)((lon - cityData.xmin) * cityData.lonFactor), (float)((lat - cityData.ymin) * cityData.latFactor), 0f);
		}

		/// <summary>
		/// Inverse of latLonToVect: longitude in x, latitude in y.
		/// </summary>
		public Vector2 VectToLatLon(float x, float y)
		{
			return new Vector2((float)(x / cityData.lonFactor + cityData.xmin), (float)(y / cityData.latFactor + cityData.ymin));
		}

		// The call, report and duty flows below are the Game scene's jobs (G1-G8), still to be worked out.

		public bool isRollingConversation()
		{
			throw new NotImplementedException();
		}

		public void startCall(string conversationId, bool flag)
		{
			throw new NotImplementedException();
		}

		public void newCallAnswered(Conversation conversation)
		{
			throw new NotImplementedException();
		}

		public ReportBase addReport(ReportInstance reportInstance)
		{
			throw new NotImplementedException();
		}

		public ReportBase addReportByID(string reportTypeId)
		{
			throw new NotImplementedException();
		}

		public ReportBase createReportBase(ReportInstance reportInstance)
		{
			throw new NotImplementedException();
		}

		public void DestroyReportBase(ReportBase reportBase)
		{
			throw new NotImplementedException();
		}

		public void showReportPanel(ReportInstance reportInstance)
		{
			throw new NotImplementedException();
		}

		// flag: true for the fire trucks, false for the SWAT vans; its meaning is not settled yet.
		public PoliceBase CreatePoliceBase(PoliceSquad squad, bool flag)
		{
			throw new NotImplementedException();
		}

		public void assignToRandomStation(PoliceBase police)
		{
			throw new NotImplementedException();
		}

		public void checkIfEndDuty()
		{
			throw new NotImplementedException();
		}

		public void endDuty()
		{
			throw new NotImplementedException();
		}

		public void QuitDuty()
		{
			throw new NotImplementedException();
		}

		public void QuitManagement()
		{
			throw new NotImplementedException();
		}
	}
}
