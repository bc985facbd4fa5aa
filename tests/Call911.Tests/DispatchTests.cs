/*
 * Plays whole shifts on the downloaded city and checks how units are sent to reports and what
 * happens on site. A unit is chosen and sent by clicks or by raised game events, and then RunUntil
 * steps frames until a state name, a resolve result or a statistic is reached. Report gives each
 * test a scene that holds a single chosen element, so the outcome depends only on that element's
 * chances. OnPath compares the recorded track with the unit's graph path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Call911.Follower;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using Call911.GUI;
using Pathfinding;
using Path = System.IO.Path;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs G6 (dispatch, driving, resolution) and G7 (unit life), in a shift on a downloaded city.</summary>
	public class DispatchTests : GameTest
	{
		/// <summary>
		/// Preferences.alwaysFight is set through the type and so outlives a test instance.
		/// Clearing it here keeps a fight forced by one test out of the next.
		/// </summary>
		public override void Dispose()
		{
			Preferences.alwaysFight = false;
			base.Dispose();
		}

		static GameManager StartDuty()
		{
			// A thousand-second shift at fast speed. Both report time bounds are set to 10000,
			// well past RunUntil's default limit of 200 seconds, so random reports stay back and
			// only the reports a test places are on the map.
			GameManager game = StartDuty(1000f);
			Click(Duty + "TimeControlPanel/Fast");
			game.levelData.reportTimesMin = game.levelData.reportTimesMax = 10000;
			return game;
		}

		/// <summary>
		/// Tests compare this name with "ONWAY", "ONSITE", "PATROL", "CHASE", "FIGHT" and "OFF".
		/// </summary>
		static string State(PoliceBase unit) => unit.behaviour.getStateName();

		/// <summary>A report of that type with the element as its scene, at the road corner far from the stations.</summary>
		static ReportBase Report(GameManager game, string type, Func<EventScene, EventElement> element)
		{
			ReportBase report = game.addReportByID(type);
			// The city's last way node serves as the corner, so the unit has to drive a real route
			// to reach it.
			WayNode corner = game.cityData.wayNodes.Last();
			report.transform.position = game.latLonToVect(corner.lat, corner.lon);
			// The scene's own elements are cleared first, and the chosen one is added under the
			// key "s1", which later tests look up.
			report.reportInstance.eventScene.elements.Clear();
			report.reportInstance.eventScene.addElement("s1", element(report.reportInstance.eventScene));
			return report;
		}

		/// <summary>
		/// First throws when the report has no row, so a missing panel fails the test at once.
		/// </summary>
		static ReportPanel Row(ReportBase report) => Find(Duty + "ReportsTab/Scroll/Container").GetComponentsInChildren<ReportPanel>().First(r => r.related == report);

		[Fact]
		public void ASelectedUnitDrivesTheRoadsToTheReportArrestsTheCriminalAndTakesHimToTheStation()
		{
			GameManager game = StartDuty();
			PoliceBase police = Unit(game, "police");
			ReportBase report = Report(game, "rep_fight", scene => new EventCriminal(scene) { fightChance = 0f, runChance = 0f });
			ReportInstance fight = report.reportInstance;

			// The unit is picked through its panel label, "Unit " followed by its squad number, as
			// a player would pick it.
			Click(Find(Duty + "UnitsTab/Scroll/Container").GetComponentsInChildren<UnitPanel>().First(p => p.unitName.text == "Unit " + police.squad.squadNo));
			Assert.Same(police, game.SelectedPoliceTeam);
			// Clicking a row while a unit is selected sends that unit, clears the selection and
			// shows the report.
			Click(Row(report));
			Assert.Null(game.SelectedPoliceTeam);
			Assert.Equal("ONWAY", State(police));
			Assert.Same(fight, game.DisplayedReport);

			List<Vector3> track = RunUntil(() => State(police) == "ONSITE", police);
			List<GraphNode> path = ((GroundFollower)police.Follower).myPath.path;
			Assert.True(path.Count > 1);
			// Samples taken before the unit first lies on a path segment are skipped, and the last
			// sample is dropped. Every one of the more than 30 samples left must lie on a segment.
			List<Vector3> onRoad = track.SkipWhile(p => !OnPath(p, path)).SkipLast(1).ToList();
			Assert.True(onRoad.Count > 30);
			Assert.All(onRoad, p => Assert.True(OnPath(p, path)));

			// With fightChance and runChance at zero, the criminal is arrested with no fight and
			// no chase.
			RunUntil(() => fight.wayResolved == ReportInstance.ResolveType.RESOLVED);
			Assert.Single(police.criminalsInCar);
			// The report is gone from reportList while the criminal is still in the car. Unloading
			// happens later, at the return to PATROL.
			Assert.DoesNotContain(report, game.reportList);
			RunUntil(() => State(police) == "PATROL");
			Assert.Empty(police.criminalsInCar);
			Assert.Equal(1, game.levelData.statistics.criminalsCatched);
		}

		[Fact]
		public void AnAmbulanceTakesTheInjuredToTheHospitalThenADoubleClickOnAStationSendsIt()
		{
			GameManager game = StartDuty();
			PoliceBase ambulance = Unit(game, "medical");
			ReportBase report = Report(game, "rep_twist", scene => new Injuried(scene, null));
			game.gameEvents.RaiseOnPoliceSelect(ambulance);
			Click(Row(report));

			// After the injured person is picked up, the ambulance is still ONWAY and heads for
			// the first infrastructure that is home for "medical".
			RunUntil(() => report.reportInstance.wayResolved == ReportInstance.ResolveType.RESOLVED);
			Assert.Single(ambulance.injuriedInCar);
			Assert.Equal("ONWAY", State(ambulance));
			ObjectBase hospital = game.infastructureList.First(s => s.infrastructure.ofType.homeFor == "medical");
			Assert.Equal(hospital.transform.position, ambulance.behaviour.currentOrder.getTargetPlace());
			RunUntil(() => State(ambulance) == "PATROL");
			Assert.Equal(1, game.levelData.statistics.injuriedInHospital);
			Assert.Empty(ambulance.injuriedInCar);

			game.gameEvents.RaiseOnPoliceSelect(ambulance);
			ObjectBase station = game.infastructureList.First(s => s.infrastructure.ofType.homeFor == "police");
			// Hovering the station's "Collider" child and pressing the mouse twice, two frames
			// apart each time, makes a double click that sends the selected unit there.
			EngineHost.Hover(station.transform.Find("Collider").gameObject);
			for (int i = 0; i < 2; i++) { EngineHost.PressKey(KeyCode.Mouse0); EngineHost.RunFor(2 * Time.FrameStep); }
			Assert.Equal("ONWAY", State(ambulance));
			RunUntil(() => State(ambulance) == "PATROL");
			// A unit back on PATROL stands within 21 units of the station's position.
			Assert.True(Vector3.Distance(station.transform.position, ambulance.transform.position) < 21f);
		}

		[Fact]
		public void AUnitOfAnotherServiceCannotArrestAndCallAllSendsOnlyTheFreeUnits()
		{
			GameManager game = StartDuty();
			PoliceBase fire = Unit(game, "fire"), police = Unit(game, "police"), ambulance = Unit(game, "medical");
			ReportBase report = Report(game, "rep_fight", scene => new EventCriminal(scene) { fightChance = 0f, runChance = 0f });
			// Sending the fire unit to a fight shows the tutorial's wrong-service text.
			Click(fire.GetComponent<PoliceVisual>());
			Click(report.GetComponent<ReportVisual>());
			Assert.Equal(LocalizationEditor.LEManager.Get("tutorial.SENTWRONG"), Find(Duty + "Tutorial").GetComponent<Text>().text);
			RunUntil(() => State(fire) == "ONSITE");
			EngineHost.RunFor(2f);
			// After two seconds on site, the element's timeToResolve still reads 10. The fire
			// unit's presence makes no progress.
			Assert.Equal(10f, report.reportInstance.eventScene.elements["s1"].timeToResolve);

			game.gameEvents.RaiseOnPoliceSelect(police);
			// CallAll sends the free police and ambulance units. The fire unit, still ONSITE, is
			// left where it is.
			Click(Duty + "ReportWindow/CallAll");
			Assert.Equal("ONWAY", State(police));
			Assert.Equal("ONWAY", State(ambulance));
			Assert.Equal("ONSITE", State(fire));
			RunUntil(() => report.reportInstance.wayResolved == ReportInstance.ResolveType.RESOLVED);
			Assert.Single(police.criminalsInCar);
			// Once the report is resolved, the fire unit is released and leaves.
			Assert.Equal("ONWAY", State(fire));
		}

		[Fact]
		public void CallAllWaitsTillTheCallerIsLocatedAndACallsReportWinsReputation()
		{
			GameManager game = StartDuty();
			// The next scripted call is pushed far off so that only gen13 rings during the test.
			game.levelData.scenarioConversations.timeToNextCall = 10000f;
			List<LogType> logged = new List<LogType>();
			// Log types are collected around the first CallAll to show that it raises no exception
			// while the caller has no location yet.
			Application.LogCallback log = (message, stack, type) => logged.Add(type);
			Application.logMessageReceived += log;
			game.startCall("gen13", false);
			Click(Duty + "NewCallButton");
			Click(Duty + "ReportWindow/CallAll");
			Application.logMessageReceived -= log;
			Assert.DoesNotContain(LogType.Exception, logged);
			Assert.All(game.policeList, p => Assert.Equal("PATROL", State(p)));

			// Choosing the first talk option locates the caller, and after that CallAll sends
			// every unit.
			Click(Find(Duty + "ReportWindow/TalkDetailsPanel/Options").transform.GetChild(0));
			Click(Duty + "ReportWindow/CallAll");
			Assert.All(game.policeList, p => Assert.Equal("ONWAY", State(p)));
			Text info = Find(Duty + "TopPanel/Info").GetComponent<Text>();
			// The info line is waited on until it ends in " 5".
			RunUntil(() => info.text.EndsWith(" 5"));
		}

		[Fact]
		public void TheBombHurtsTheOfficersOnSiteWhoGoToTheHospitalAndAreSavedInjured()
		{
			GameManager game = StartDuty();
			PoliceBase police = Unit(game, "police"), ambulance = Unit(game, "medical");
			// Giving both officers the same appearance name checks that the save keeps them as two
			// separate entries.
			police.squad.members[1].appearance.name = police.squad.members[0].appearance.name;
			ReportBase report = Report(game, "rep_bombing_threat", scene => new FireJob(scene, true));
			// A one-second timer added under "t" sets the bomb off soon after the unit arrives.
			report.reportInstance.eventScene.addElement("t", new EventTimer(report.reportInstance.eventScene) { timeToResolve = 1f });
			game.gameEvents.RaiseOnPoliceSelect(police);
			game.gameEvents.RaiseOnReportSelected(report);

			// The hurt unit leaves the map, and its two officers stay in the scene as Injuried
			// elements for the ambulance to collect.
			RunUntil(() => !police.gameObject.activeSelf);
			Assert.Equal(2, report.reportInstance.eventScene.countType<Injuried>());
			game.gameEvents.RaiseOnPoliceSelect(ambulance);
			game.gameEvents.RaiseOnReportSelected(report);
			RunUntil(() => game.levelData.statistics.injuriedInHospital == 2);
			game.endDuty();
			// endDuty writes the free-game save named after the city. Both officers appear in it
			// with healthPoints 40.
			Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(dir, "FreeGames", "150921582.xml")), "<healthPoints>40</healthPoints>").Count);
		}

		[Fact]
		public void AnArmedCriminalFightsTheOfficerDownAndAUnitNoLongerAbleToWorkGoesOff()
		{
			GameManager game = StartDuty();
			Preferences.alwaysFight = true;
			PoliceBase police = Unit(game, "police");
			TeamMember first = police.squad.members[0], second = police.squad.members[1];
			// With the officers' marksmanship at 0 and the criminal's at 1, only the criminal
			// lands hits. The second officer starts at 40 health.
			first.fighter.marksmanship = second.fighter.marksmanship = 0f;
			second.fighter.healthPoints = 40f;
			ReportBase report = Report(game, "rep_fight", scene => new EventCriminal(scene) { runChance = 0f, fighter = { marksmanship = 1f } });
			game.gameEvents.RaiseOnPoliceSelect(police);
			game.gameEvents.RaiseOnReportSelected(report);

			RunUntil(() => State(police) == "FIGHT");
			RunUntil(() => !police.gameObject.activeSelf);
			// A squad that can no longer work turns OFF. The first officer is moved out of the
			// squad into unassignedPoliceman.
			Assert.Equal("OFF", State(police));
			Assert.Contains(first, game.levelData.unassignedPoliceman);
			Assert.DoesNotContain(first, police.squad.members);
			Assert.Equal(LocalizationEditor.LEManager.Get("teamsvoices.officerdown"), Find(Duty + "TopPanel/News").GetComponent<Text>().text);
			// One officer is left in the scene as a heavily injured element, and no squad remains
			// attached to it.
			Injuried fallen = Assert.Single(report.reportInstance.eventScene.elements.Values.OfType<Injuried>());
			Assert.Equal("INJURED.HEAVY", fallen.getCode());
			Assert.Empty(report.reportInstance.eventScene.getSquads());
		}

		[Fact]
		public void ACriminalRunsAwayAndIsChasedTillThePoliceStopsHim()
		{
			GameManager game = StartDuty();
			PoliceBase police = Unit(game, "police");
			// With runChance at 1 the criminal always runs, so the unit goes into CHASE while the
			// report is in its on-run state.
			ReportBase report = Report(game, "rep_fight", scene => new EventCriminal(scene) { fightChance = 0f, runChance = 1f });
			Vector3 start = report.transform.position;
			EngineHost.Frame();
			game.gameEvents.RaiseOnPoliceSelect(police);
			game.gameEvents.RaiseOnReportSelected(report);

			RunUntil(() => State(police) == "CHASE");
			Assert.Equal(ReportBehaviourComponent.STATE_ONRUN, report.behaviour.getStateName());
			RunUntil(() => State(police) == "ONSITE");
			// The report has moved from where it started and is resolving at the place where the
			// police caught up with it.
			Assert.NotEqual(start, report.transform.position);
			Assert.Equal(ReportBehaviourComponent.STATE_RESOLVING, report.behaviour.getStateName());
			RunUntil(() => report.reportInstance.wayResolved == ReportInstance.ResolveType.RESOLVED);
		}

		static bool OnPath(Vector3 p, List<GraphNode> path)
		{
			// The loop starts at 1 and walks consecutive node pairs. A path with a single node has
			// no segments and returns false.
			for (int i = 1; i < path.Count; i++)
			{
				Vector3 a = (Vector3)path[i - 1].position, b = (Vector3)path[i].position;
				// A point lies on segment a–b when |ap| + |pb| equals |ab| within 0.01. For a =
				// (0,0), b = (10,0) and p = (4,0) the sum is 4 + 6 − 10 = 0, so p is on the
				// segment. For p = (4,3) the sum is 5 + 6.708 − 10 = 1.708, so it is not.
				if (Vector3.Distance(a, p) + Vector3.Distance(p, b) - Vector3.Distance(a, b) < 0.01f)
					return true;
			}
			return false;
		}
	}
}
