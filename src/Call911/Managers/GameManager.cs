using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LocalizationEditor;
using Call911.Assets;
using Call911.Behaviour;
using Call911.GUI;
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
		/// <summary>
		/// What the duty pays, and the experience each officer gains, per report resolved.
		/// </summary>
		const int REPORT_REWARD = 1000;
		const float REPORT_EXPERIENCE = 100f;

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
			rememberLevel();
			gameEvents.OnPoliceSelect += selectPolice;
			placeStations();
		}

		/// <summary>
		/// The continue button of the menu starts this city again, in this mode, also after a restart.
		/// </summary>
		void rememberLevel()
		{
			Preferences.lastCityID = Preferences.cityID;
			Preferences.isCareerMode = LevelData.careerMode;
			PlayerPrefs.SetString("cityID", Preferences.cityID);
			PlayerPrefs.SetString("lastCityID", Preferences.lastCityID);
			PlayerPrefs.SetInt("isCareerMode", Preferences.isCareerMode ? 1 : 0);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The city's police stations, hospitals and fire stations and the bought buildings on the map,
		/// the units' bases.
		/// </summary>
		void placeStations()
		{
			foreach (string[] kind in new[] { new[] { "police", "i_station" }, new[] { "hospital", "i_hospital" }, new[] { "fire", "i_firestation" } }) {
				foreach (MapPlace place in cityData.POIs.ContainsKey(kind[0]) ? cityData.POIs[kind[0]] : new List<MapPlace>()) {
					placeInfrastructure(new InfrastructureInst(GameContent.instance.getInfastructureTypeById(kind[1])) { mp = place });
				}
			}
			// The buildings the player bought and placed.
			levelData.infrastructure.FindAll(infra => infra.mp != null).ForEach(infra => placeInfrastructure(infra));
		}

		/// <summary>
		/// The building on the map at its place, a base of the units of its homeFor type.
		/// </summary>
		public ObjectBase placeInfrastructure(InfrastructureInst infra)
		{
			ObjectBase station = PrefabsDatabase.instance.Spawn("ObjectBase").GetComponent<ObjectBase>();
			station.infrastructure = infra;
			station.transform.position = latLonToVect(infra.mp.lat, infra.mp.lon);
			infastructureList.Add(station);
			return station;
		}

		/// <summary>
		/// A unit clicked (null: none) becomes the selected one and answers on the radio.
		/// </summary>
		void selectPolice(PoliceBase police)
		{
			SelectedPoliceTeam = police;
			if (police != null)
				police.selectThis();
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

		/// <summary>
		/// A call rings or is being talked.
		/// </summary>
		public bool isRollingConversation()
		{
			return newCallButton.conversation != null && newCallButton.conversation.rolling;
		}

		/// <summary>
		/// Rings the call of that id now.
		/// </summary>
		public void startCall(string conversationId, bool forcereload)
		{
			newCallButton.newCall(levelData.scenarioConversations.loadConversationByID(conversationId, null, forcereload));
		}

		/// <summary>
		/// The caller is located: the call's report goes on the map, its result to come (a call rung
		/// again after a hang-up had none).
		/// </summary>
		public void newCallAnswered(Conversation conversation)
		{
			conversation.reportInstance.wayResolved = ReportInstance.ResolveType.NONEYET;
			addReportAtRandomPlace(conversation.reportInstance);
		}

		/// <summary>
		/// Puts the report on the map and in the reports tab.
		/// </summary>
		public ReportBase addReport(ReportInstance reportInstance)
		{
			ReportBase report = createReportBase(reportInstance);
			reportList.Add(report);
			ReportsTab.instance.tabController.addPanels("ReportPanel", report);
			return report;
		}

		/// <summary>
		/// A new report of that type at a random place, null for an unknown type.
		/// </summary>
		public ReportBase addReportByID(string reportTypeId)
		{
			ReportInstance report = reportGenerator.newReportByID(reportTypeId);
			return report == null ? null : addReportAtRandomPlace(report);
		}

		/// <summary>
		/// At a random city place of the kind the report needs, else at a random road node.
		/// </summary>
		ReportBase addReportAtRandomPlace(ReportInstance report)
		{
			List<MapPlace> places;
			if (cityData.POIs.TryGetValue(report.ofType.poi, out places)) {
				MapPlace place = places[UnityEngine.Random.Range(0, places.Count)];
				report.lat = place.lat;
				report.lon = place.lon;
			} else {
				WayNode node = cityData.wayNodes[UnityEngine.Random.Range(0, cityData.wayNodes.Length)];
				report.lat = node.lat;
				report.lon = node.lon;
			}
			report.setAdress(UnityEngine.Random.Range(100, 300).ToString(), cityData.getWayNameFor(report.lat, report.lon));
			return addReport(report);
		}

		/// <summary>
		/// The report's object on the map, at its place.
		/// </summary>
		public ReportBase createReportBase(ReportInstance reportInstance)
		{
			ReportBase report = PrefabsDatabase.instance.Spawn("ReportBase").GetComponent<ReportBase>();
			report.reportInstance = reportInstance;
			reportInstance.eventScene.reportBase = report;
			report.transform.position = latLonToVect(reportInstance.lat, reportInstance.lon);
			report.GetComponent<ReportVisual>().icon.sprite = reportInstance.currentIcon;
			return report;
		}

		/// <summary>
		/// Takes the report off the map and the reports tab.
		/// </summary>
		public void DestroyReportBase(ReportBase reportBase)
		{
			reportList.Remove(reportBase);
			ReportsTab.instance.tabController.removeReport(reportBase);
			PrefabsDatabase.instance.Despawn(reportBase.gameObject);
		}

		/// <summary>
		/// The report ends: resolved, its opinion is won for the duty's reputation, else lost.
		/// </summary>
		public void finishReport(ReportBase report, ReportInstance.ResolveType wayResolved)
		{
			ReportInstance reportInstance = report.reportInstance;
			reportInstance.wayResolved = wayResolved;
			if (wayResolved == ReportInstance.ResolveType.RESOLVED) {
				levelData.statistics.reportsDoneTotal++;
				levelData.statistics.reputation += reportInstance.finalOpinion;
			} else {
				levelData.statistics.reportsFailedTotal++;
				levelData.statistics.reputation -= reportInstance.finalOpinion;
			}
			levelData.statistics.removedReports.Add(reportInstance);
			DestroyReportBase(report);
		}

		/// <summary>
		/// The report window shows the report: its address, and the call-all button for it.
		/// </summary>
		public void showReportPanel(ReportInstance reportInstance)
		{
			DisplayedReport = reportInstance;
			newCallButton.reportWindow.Show();
			newCallButton.reportWindow.talkDetailsPanel.addressPanel.setAddress(reportInstance);
		}

		/// <summary>
		/// The squad's unit on the map, patrolling from where it is put. A player's unit (the squads
		/// on duty, the fire trucks sent to help; not the army's vans) is also listed in policeList
		/// and the units tab.
		/// </summary>
		public PoliceBase CreatePoliceBase(PoliceSquad squad, bool playerUnit)
		{
			PoliceBase police = PrefabsDatabase.instance.Spawn("PoliceBase").GetComponent<PoliceBase>();
			police.squad = squad;
			police.Follower.speed = squad.getMaxSpeed();
			PoliceBehaviourComponent behaviour = police.GetComponent<PoliceBehaviourComponent>();
			behaviour.Initialize();
			behaviour.SubscribeToEvents(gameEvents);
			if (playerUnit) {
				policeList.Add(police);
				UnitsTab.instance.TabController.addPanels("UnitPanel", police);
			}
			return police;
		}

		/// <summary>
		/// Puts the unit at a random city station of its service (police, hospital, fire).
		/// </summary>
		public void assignToRandomStation(PoliceBase police)
		{
			string service = police.squad.vehicles[0].ofType.type;
			List<MapPlace> stations = cityData.POIs[service == "medical" ? "hospital" : service];
			MapPlace station = stations[UnityEngine.Random.Range(0, stations.Count)];
			police.setLocation(station.lat, station.lon);
		}

		/// <summary>
		/// The start duty button: the squads able to work go out as units from their stations, the
		/// clock runs from the duty time set in the preferences, calls and random reports begin, the
		/// GPS pointer follows the player.
		/// </summary>
		public void startDuty()
		{
			dutyMode = true;
			deploymentMode = true;
			timeLeft = PreferencesEdit.instance.dutyTimeDef;
			levelData.statistics = new Statistics();
			topPanel.clear();
			topPanel.startDutyButton.gameObject.SetActive(false);
			ManagmentManager.instance.Hide();
			GUIGameManager.instance.showHUD();
			foreach (PoliceSquad squad in levelData.squads) {
				if (squad.vehicles.Count > 0 && squad.canWork())
					CreatePoliceBase(squad, true).setDefaultLocation();
			}
			levelData.scenarioConversations.prepare();
			reportGenerator = new ReportsGenerator();
			reportGenerator.cityData = cityData;
			reportGenerator.setPopularities();
			LocalizationFollowComponent.instance.run();
			// A career level's event runs on its duty (counted from 1) or duties.
			int duty = levelData.globalStatistics.dutiesDone + 1;
			levelData.scenarioEvent = LevelData.careerMode ? ScenarioEvent.getEventByID(levelData.scenarioEventid) : null;
			if (levelData.scenarioEvent != null && (levelData.scenarioEvent.dutyNo == duty || levelData.scenarioEvent.duties.Contains(duty)))
				levelData.scenarioEvent.generateOnDeploy();
			else
				levelData.scenarioEvent = null;
		}

		/// <summary>
		/// The duty's time runs; a report drawn by the generator waits one frame in the queue before
		/// it goes on the map.
		/// </summary>
		void Update()
		{
			if (!dutyMode)
				return;
			timeLeft -= getGameTimeDelta();
			if (queuedReportsList.Count > 0) {
				addReportAtRandomPlace(queuedReportsList[0]);
				queuedReportsList.RemoveAt(0);
			}
			if (reportGenerator.checkForNewReport())
				queuedReportsList.Add(reportGenerator.getNewRandomReport());
			levelData.scenarioConversations.checkConversation();
			if (levelData.scenarioEvent != null)
				levelData.scenarioEvent.iterate();
			checkIfEndDuty();
		}

		/// <summary>
		/// The duty ends when its time is up or no unit is left on it.
		/// </summary>
		public void checkIfEndDuty()
		{
			if (timeLeft <= 0f || !policeList.Exists(police => police.gameObject.activeSelf))
				endDuty();
		}

		/// <summary>
		/// The call in progress ends (its button and the talk window go); the units and the reports
		/// left go off the map; every squad's officer gains experience for
		/// the reports resolved and is paid, as the duty pays for them; the injured recover; the
		/// duty's statistics join the level's, a career level's end is checked, the level is saved,
		/// and the summary shows over the management screen.
		/// </summary>
		public void endDuty()
		{
			dutyMode = false;
			deploymentMode = false;
			queuedReportsList.Clear();
			newCallButton.gameObject.SetActive(false);
			newCallButton.reportWindow.Hide();
			if (newCallButton.conversation != null)
				newCallButton.conversation.end();
			foreach (ReportBase report in new List<ReportBase>(reportList))
				DestroyReportBase(report);
			foreach (PoliceBase police in policeList) {
				police.behaviour.UnSubscribeFromEvents(gameEvents);
				PrefabsDatabase.instance.Despawn(police.gameObject);
			}
			policeList.Clear();
			UnitsTab.instance.TabController.clearAll();

			Statistics duty = levelData.statistics;
			int earned = duty.reportsDoneTotal * REPORT_REWARD;
			List<TeamMember> officers = levelData.squads.SelectMany(squad => squad.members).ToList();
			foreach (TeamMember officer in officers) {
				officer.addExperience(duty.reportsDoneTotal * REPORT_EXPERIENCE);
				earned -= officer.getSalary();
			}
			foreach (TeamMember member in officers.Concat(levelData.unassignedPoliceman))
				member.fighter.healthPoints = Mathf.Min(100f, member.fighter.healthPoints + TeamMember.hpRecoveryPerDuty);
			levelData.cash += earned;
			levelData.globalStatistics.addDuty(duty);
			checkScenarioEnd();
			levelData.SaveXML();
			// The first duty played ends the tutorial.
			if (Preferences.showTutorial) {
				Preferences.showTutorial = false;
				PlayerPrefs.SetInt("showTutorial", 0);
				PlayerPrefs.Save();
			}
			RateUsComponent.dutyPlayed = true;

			GUIGameManager.instance.hideHUD();
			topPanel.startDutyButton.gameObject.SetActive(true);
			ManagmentManager.instance.gameObject.SetActive(true);
			ManagmentManager.instance.setCashButton(levelData.cash);
			Transform summary = dutySummary.transform;
			summary.Find("Resolved").GetComponent<Text>().text = LEManager.Get("game.duty.statistics.resolved") + duty.reportsDoneTotal;
			summary.Find("Failed").GetComponent<Text>().text = LEManager.Get("game.duty.statistics.failed") + duty.reportsFailedTotal;
			summary.Find("Cash").GetComponent<Text>().text = LEManager.Get("game.duty.statistics.cash") + earned + "$";
			summary.Find("Reputation").GetComponent<Text>().text = LEManager.Get("game.duty.statistics.reputation") + duty.reputation;
			summary.Find("Officers").GetComponent<Text>().text = string.Join("\n", officers.Select(officer => LEManager.Get("game.duty.statistics.officer")
				.Replace("{1}", officer.getName()).Replace("{2}", ((int)officer.experience).ToString()).Replace("{3}", officer.appearance.rank.ToString())));
			dutySummary.SetActive(true);
		}

		/// <summary>
		/// After a career level's last duty (its event's last): passed, the next city of the campaign
		/// is unlocked and the menu shows it; else the city is lost.
		/// </summary>
		void checkScenarioEnd()
		{
			ScenarioEvent cityEvent = ScenarioEvent.getEventByID(levelData.scenarioEventid);
			if (!LevelData.careerMode || levelData.endConditions == null || levelData.globalStatistics.dutiesDone != cityEvent.duties.Concat(new[] { cityEvent.dutyNo }).Max())
				return;
			if (!levelData.endConditions.checkReputation() || levelData.endConditions.checkCallsFailed()) {
				PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.cityFailed"));
				return;
			}
			List<Scenario> levels = PlayerProfileManager.profileInstance.campaign.levelList;
			int next = levels.FindIndex(level => level.cityId == Preferences.cityID) + 1;
			if (next < levels.Count) {
				levels[next].unlock();
				PlayerProfileManager.profileInstance.Save();
				Preferences.lastCityID = Preferences.cityID;
				ScenarioManager.canShowUnlockedCity = true;
			}
		}

		/// <summary>
		/// The back button in duty: the level is saved as it stands and the menu shows.
		/// </summary>
		public void QuitDuty()
		{
			QuitManagement();
		}

		/// <summary>
		/// The back button in management: the level is saved and the menu shows.
		/// </summary>
		public void QuitManagement()
		{
			levelData.SaveXML();
			Application.LoadLevel("Menu");
		}

		/// <summary>
		/// The time controls: 0 pauses, 1 plays, more runs fast.
		/// </summary>
		public void setGameSpeed(float speed)
		{
			gameSpeed = speed;
		}
	}
}
