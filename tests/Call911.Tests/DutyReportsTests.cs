/*
 * Plays the duty shift and its reports on the Game scene. The tests cover the clock, the summary
 * with pay, experience and a saved level, random reports placed at map points and timing out, the
 * weighted draw of report types, scenes resolved by the right unit's work, and the shift ending
 * when no unit is left. Each test starts through GameTest's StartGame or StartDuty and advances
 * the engine by time or by frames.
 */
using System;
using System.IO;
using System.Linq;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs G3 (the duty shift) and G5 (random reports and their scenes), on the Game scene of a downloaded city.</summary>
	public class DutyReportsTests : GameTest
	{
		/// <summary>
		/// Preferences.instantReports is set through the type and so survives the test. Resetting
		/// it keeps instant reports out of later tests.
		/// </summary>
		public override void Dispose()
		{
			Preferences.instantReports = false;
			base.Dispose();
		}

		static string Line(string name) => Find(Duty + "DutySummary/" + name).GetComponent<Text>().text;

		[Fact]
		public void AShiftRunsOnTheClockAndEndsWithTheSummaryBackInManagementSaved()
		{
			// A three-second shift, so RunFor(3f) further down carries it to its end.
			GameManager game = StartDuty(3f);
			LevelData level = game.levelData;

			Assert.True(game.dutyMode && game.deploymentMode);
			Assert.Equal(3, game.policeList.Count);
			Assert.Null(GameObject.Find("UIRoot (Management)"));
			// Each of the three units has one panel in the units tab.
			Assert.Equal(3, Find(Duty + "UnitsTab/Scroll/Container").transform.childCount);

			Click(Duty + "TimeControlPanel/Pause");
			// A second of real time under Pause leaves the clock at "0:02", so paused frames add
			// no shift time.
			EngineHost.RunFor(1f);
			Assert.Equal("0:02", Find(Duty + "TopPanel/Clock").GetComponent<Text>().text);
			Click(Duty + "TimeControlPanel/Play");

			ReportBase report = game.addReportByID("rep_fight");
			game.finishReport(report, ReportInstance.ResolveType.RESOLVED);
			TeamMember officer = level.squads[0].members[0];
			// An officer at 950 experience ends the shift at 1050 and at rank 1.
			officer.experience = 950;
			int cash = level.cash;
			EngineHost.RunFor(3f);

			Assert.False(game.dutyMode);
			Assert.Empty(game.policeList);
			Assert.True(game.dutySummary.activeSelf);
			Assert.NotNull(GameObject.Find("UIRoot (Management)"));
			Assert.Equal("Reports resolved: 1", Line("Resolved"));
			Assert.Equal("Reputation: 2", Line("Reputation"));
			Assert.Equal(1, officer.appearance.rank);
			Assert.Contains(officer.getName() + ": 1050 experience, rank 1", Line("Officers"));
			int salaries = level.squads.SelectMany(s => s.members).Sum(m => m.getSalary());
			// Cash after the shift equals the cash before it, plus 1000, minus the sum of every
			// member's salary.
			Assert.Equal(cash + 1000 - salaries, level.cash);
			Click(Duty + "DutySummary/OK");
			Assert.False(game.dutySummary.activeSelf);

			// Reloading the Game scene reads the saved level back, which shows that the shift's
			// results were saved.
			level = StartGame().levelData;
			Assert.Equal(1, level.globalStatistics.dutiesDone);
			Assert.Equal(2f, level.globalStatistics.reputation);
			Assert.Equal(1, level.statistics.reportsDoneTotal);
			Assert.Equal(1050f, level.squads[0].members[0].experience);
		}

		[Fact]
		public void RandomReportsComeOnTheMapAtTheirPlacesAndOnlyOneNobodyIsOnThatMayBeIgnoredTimesOutLosingItsFinalOpinion()
		{
			GameManager game = StartDuty(100f);
			Preferences.instantReports = true;
			// Three frames with instantReports on produce two reports, and the flag is switched
			// off before anything else is checked.
			EngineHost.RunFor(3 * Time.FrameStep);
			Preferences.instantReports = false;

			Assert.Equal(2, game.reportList.Count);
			CityData city = game.cityData;
			foreach (ReportBase placed in game.reportList)
			{
				ReportInstance r = placed.reportInstance;
				// A type with an empty poi is placed at a road way node. Any other type is placed
				// at one of the city's POIs under its poi key.
				Assert.True(r.ofType.poi == "" ? city.wayNodes.Any(n => n.lat == r.lat && n.lon == r.lon) : city.POIs[r.ofType.poi].Any(p => p.lat == r.lat && p.lon == r.lon));
				Assert.Equal(game.latLonToVect(r.lat, r.lon), placed.transform.position);
			}

			ReportBase[] reports = Enumerable.Range(0, 3).Select(i => game.addReportByID("rep_fight")).ToArray();
			// Only the first report can time out. The second is not ignorable, and the third has a
			// squad attached.
			reports[0].reportInstance.finalOpinion = 15;
			reports[1].reportInstance.ignorable = false;
			reports[2].reportInstance.eventScene.addSquad(game.levelData.squads[0]);
			foreach (ReportBase r in reports)
				r.reportInstance.timeLeftToReact = 0.1f;

			EngineHost.RunFor(0.5f);

			// The one report that timed out removes its finalOpinion of 15 from reputation, giving
			// −15.
			Assert.Equal(-15f, game.levelData.statistics.reputation);
			Assert.Equal(new[] { reports[1], reports[2] }, game.reportList.Intersect(reports));
			// The two reports that stay have timers still at 0.1, so their countdown never ran.
			Assert.All(reports.Skip(1), r => Assert.Equal(0.1f, r.reportInstance.timeLeftToReact));
		}

		[Fact]
		public void TheDrawFollowsTheLevelsPopularitiesAndSkipsTypesWithoutAPlaceOrAddOn()
		{
			GameManager game = StartGame();
			// reportsNullPopulatities together with the three entries limits the draw to the
			// listed types and their weights.
			game.levelData.reportsNullPopulatities = true;
			game.levelData.reportPopularities.Add(new ReportPop { id = "rep_fight", pop = 10 });
			game.levelData.reportPopularities.Add(new ReportPop { id = "rep_pickpocket", pop = 30 });
			game.levelData.reportPopularities.Add(new ReportPop { id = "rep_drinking_in_public", pop = 20 });
			// Without park POIs, rep_drinking_in_public has no place, so it never comes up in the
			// draw.
			game.cityData.POIs.Remove("park");
			ReportsGenerator generator = new ReportsGenerator();
			generator.setPopularities();

			string[] drawn = Enumerable.Range(0, 4000).Select(i => generator.getNewRandomReport().ofType.id).ToArray();

			Assert.DoesNotContain("rep_drinking_in_public", drawn);
			// rep_fight's share is 10 / (10 + 30) = 0.25, so about 1000 of 4000 draws. The bounds
			// 850 and 1150 leave room for chance.
			Assert.InRange(drawn.Count(id => id == "rep_fight"), 850, 1150);
			Assert.Equal(4000, drawn.Count(id => id == "rep_fight" || id == "rep_pickpocket"));
			Assert.False(generator.reportTypes.ContainsKey("rep_bombfound"));
		}

		[Fact]
		public void ARandomReportsSceneFromTheDataIsResolvedByTheRightUnitsWorkAndTheStuckUnitIsHeld()
		{
			GameManager game = StartDuty(1000f);
			game.levelData.reportTimesMin = game.levelData.reportTimesMax = 10000;
			// At ten times speed, long scene work finishes within RunUntil's limit.
			game.setGameSpeed(10f);
			PoliceBase police = Unit(game, "police"), ambulance = Unit(game, "medical"), fire = Unit(game, "fire");
			// At places the report on the unit, so the unit arrives at once and the test checks
			// the work rather than the drive.
			ReportBase At(string type, PoliceBase unit) { ReportBase r = game.addReportByID(type); r.transform.position = unit.transform.position; return r; }
			Func<bool> Resolved(ReportBase r) => () => r.reportInstance.wayResolved == ReportInstance.ResolveType.RESOLVED;

			// the data gives each report its scene's element
			Assert.IsType<Injuried>(Assert.Single(At("rep_twist", ambulance).reportInstance.eventScene.elements.Values));
			Assert.IsType<EventCriminal>(Assert.Single(At("rep_fight", police).reportInstance.eventScene.elements.Values));

			ReportBase trash = At("rep_trashfire", fire);
			fire.GoToReport(trash);
			RunUntil(Resolved(trash));
			// Once the trash fire is resolved, its "s1" element is no longer active.
			Assert.False(trash.reportInstance.eventScene.elements["s1"].isActive);

			// The blizzard's unit stuck in the snow: held on site till a fire unit digs it out.
			ReportBase block = At("rep_squadblock", police);
			police.behaviour.GoToReport(block);
			RunUntil(() => police.behaviour.getStateName() == "ONSITE");
			EngineHost.RunFor(3f);
			// A new order does not move a unit held by the squad block. It stays ONSITE until the
			// fire unit frees the scene.
			police.GoToPoint(Vector3.zero);
			Assert.Equal("ONSITE", police.behaviour.getStateName());
			fire.GoToReport(block);
			RunUntil(Resolved(block));
		}

		[Fact]
		public void TheShiftEndsWhenNoUnitIsLeftAndTheBackButtonSavesTheLevelForTheMenu()
		{
			GameManager game = StartDuty(100f);
			game.policeList.ForEach(p => p.gameObject.SetActive(false));
			// With every unit inactive, checkIfEndDuty ends the shift and shows the summary.
			game.checkIfEndDuty();
			Assert.True(game.dutySummary.activeSelf);
			Assert.False(game.dutyMode);

			// The Menu scene is registered with an empty builder so that the back button has a
			// scene to load.
			EngineHost.RegisterScene("Menu", () => { });
			Click(Duty + "TopPanel/BackButton");
			EngineHost.Frame();
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.True(File.Exists(LevelData.savePath()));
		}
	}
}
