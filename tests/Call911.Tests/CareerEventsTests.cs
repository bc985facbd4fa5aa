/*
 * Starts a career duty for one event scenario on a given day (StartDuty), advances time with
 * EngineHost.RunFor and sometimes a higher game speed, and checks the event's sound, camera
 * animation, reports, calls and squads. Report counts are taken with a helper over report type
 * ids. The last two tests end the final duty of the first city and read the profile and its file
 * to see whether the next city unlocked. Dispose resets the statics that ending a level sets.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.GameLogic;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using LocalizationEditor;
using UnityEngine;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Job G8: a career level's event on its duty, and the end of the level.</summary>
	public class CareerEventsTests : GameTest
	{
		/// <summary>
		/// EndLevel sets canShowUnlockedCity and lastCityID, which are static; resetting them here
		/// keeps them from reaching later tests.
		/// </summary>
		public override void Dispose()
		{
			ScenarioManager.canShowUnlockedCity = false;
			Preferences.lastCityID = null;
			base.Dispose();
		}

		/// <summary>
		/// The clip last put on the event behaviour's AudioSource, used as the mark of which event
		/// sound played.
		/// </summary>
		static string Sound() => ScenarioEventBehaviour.instance.GetComponent<AudioSource>().clip.name;

		/// <summary>
		/// Counts the reports still on the map whose type id is one of the given ids.
		/// </summary>
		static int Count(GameManager game, params string[] types) => game.reportList.Count(r => types.Contains(r.reportInstance.ofType.id));

		[Fact]
		public void TheEarthquakeShakesAfterTheSecondCallAndAftershocksFollow()
		{
			GameManager game = StartDuty("event_sf", 2);
			// Marks the second call as already passed, since the earthquake comes after it.
			game.levelData.scenarioConversations.lastCallIDx = 1;
			EngineHost.RunFor(1.1f);

			Assert.Equal("earthquake2", Sound());
			Assert.Equal("CamShake", CameraWork.instance.GetComponentInChildren<Animator>().currentState);
			Assert.Equal(40, game.reportGenerator.reportTypes["rep_collhouse"].popularity);
			// Removed reports are counted too, so reports finished during the run still count
			// toward the total.
			int reports = game.reportList.Count + game.levelData.statistics.removedReports.Count;
			EngineHost.RunFor(1.3f);
			Assert.InRange(Count(game, "rep_collhouse", "rep_water", "rep_trapped", "rep_roaddamage"), 5, 9);
			// the aftershocks are all: random reports stop for the rest of the shift
			EngineHost.RunFor(2.2f);
			// Exactly five reports more than the count taken before the aftershocks: those five
			// are the only reports added, with no random ones.
			Assert.Equal(reports + 5, game.reportList.Count + game.levelData.statistics.removedReports.Count);
		}

		[Fact]
		public void TheBomberCallsComeInTurnAndTheUnansweredBombGoesOff()
		{
			GameManager game = StartDuty("event_wa", 3);
			EngineHost.RunFor(0.7f);
			Conversation bag = game.newCallButton.conversation;
			Assert.Equal("wa_b1", bag.id);
			// Dropping the first call unanswered is what lets the bomb in the bag explode 0.3 s
			// later.
			bag.rolling = false;
			EngineHost.RunFor(0.3f);
			Assert.Equal("Explosion1", Sound());
			// At speed 30 the later bomber calls fall within these short RunFor steps: wa_b2, then
			// wa_b3 two seconds later, then wa_b4.
			game.setGameSpeed(30f);
			EngineHost.RunFor(1.1f);
			Assert.Equal("wa_b2", game.newCallButton.conversation.id);
			EngineHost.RunFor(2f);
			Conversation bomb = game.newCallButton.conversation;
			Assert.Equal("wa_b3", bomb.id);
			EngineHost.RunFor(2f);
			Assert.Equal("wa_b4", game.newCallButton.conversation.id);
			EngineHost.RunFor(3.1f);
			// The unanswered wa_b3 bomb has put its report on the map and its "bomb" element is no
			// longer active: it went off.
			Assert.NotNull(bomb.reportInstance.eventScene.reportBase);
			Assert.False(bomb.reportInstance.eventScene.getElement("bomb").isActive);
		}

		[Fact]
		public void TheProtestGoesOnTheMapAndSwatVansDriveIn()
		{
			GameManager game = StartDuty("event_riot", 3);
			EngineHost.RunFor(0.55f);
			Assert.Contains(game.reportList, r => r.reportInstance.conversation?.id == "bos1incident");

			EngineHost.RunFor(1.2f);
			// Squads among the root objects whose first vehicle is a SWAT van. There are six, and
			// none is in policeList, so none is a player unit.
			PoliceBase[] vans = EngineHost.RootObjects.Select(o => o.GetComponent<PoliceBase>()).Where(p => p != null && p.squad.vehicles[0].ofTypeId == "ve_swatvan").ToArray();
			Assert.Equal(6, vans.Length);
			Assert.Empty(game.policeList.Intersect(vans));
		}

		[Fact]
		public void TheBigFireHungUpRingsAgainAndSpreadsFromTheFireworksUntilFireTrucksCome()
		{
			GameManager game = StartDuty("event_bigfire", 3);
			EngineHost.RunFor(1.1f);
			Assert.Equal("fireworks_start", Sound());
			Conversation fire = game.newCallButton.conversation;
			Assert.Equal("82a", fire.id);
			Click(Duty + "NewCallButton");
			Click(Duty + "ReportWindow/Close");
			EngineHost.RunFor(0.6f);
			Assert.Same(fire, game.newCallButton.conversation); // hung up, it rings again
			// The call is answered and its report resolved, then the fireworks call is started and
			// answered; after this the fire starts spreading.
			game.newCallAnswered(fire);
			game.finishReport(fire.reportInstance.eventScene.reportBase, ReportInstance.ResolveType.RESOLVED);
			game.startCall("det1firework", false);
			game.newCallAnswered(game.newCallButton.conversation);

			EngineHost.RunFor(0.7f);
			string[] fires = { "rep_firealarmtru", "rep_firehouse", "rep_firebuilding", "rep_warehouse", "rep_trashfire" };
			Assert.True(Count(game, fires) > 0);

			// All reports are resolved first. At speed 100 the 2.7 s run is long enough for five
			// fire trucks to join policeList.
			game.reportList.ToList().ForEach(r => game.finishReport(r, ReportInstance.ResolveType.RESOLVED));
			game.setGameSpeed(100f);
			EngineHost.RunFor(2.7f);
			Assert.Equal(5, game.policeList.Count(p => p.squad.vehicles[0].ofTypeId == "ve_firetruck"));
		}

		[Fact]
		public void TheBigFireStartedInAFreeGameIsAWarehouseFireInTheCentre()
		{
			GameManager game = StartDuty();
			// The console replies with the full event id it started.
			Assert.Equal("event started!event_bigfire", ConsoleInput.Run("startevent bigfire"));
			game.setGameSpeed(10f);
			EngineHost.RunFor(1.1f);
			// The free game isn't career mode, yet the event still places a warehouse fire.
			Assert.False(LevelData.careerMode);
			Assert.Contains(game.reportList, r => r.reportInstance.ofType.id == "rep_warehouse");
		}

		[Fact]
		public void TheConcertIsAParkReportThatDrawsCrowdReports()
		{
			GameManager game = StartDuty("event_concert", 1);
			ReportInstance concert = game.reportList[0].reportInstance;
			Assert.Null(concert.conversation);
			Assert.False(concert.ignorable);
			// The concert report has no call, can't be ignored, and sits on one of the city's park
			// POIs.
			Assert.Contains(game.cityData.POIs["park"], p => p.lat == concert.lat && p.lon == concert.lon);
			Assert.Equal("bg_festival", Sound());

			EngineHost.RunFor(1.1f);
			// Other reports appear within 0.008 degrees of latitude of the concert.
			Assert.Contains(game.reportList, r => r.reportInstance != concert && Math.Abs(r.reportInstance.lat - concert.lat) <= 0.008);
			// The concert element's resolve time is 1,000,000, far longer than any run here.
			Assert.Equal(1000000f, concert.eventScene.elements["s1"].timeToResolve);
		}

		[Fact]
		public void TheBlizzardSlowsTheSquadsAndBlocksOneOnTheRoad()
		{
			GameManager game = StartDuty("event_blizzard", 1);
			PoliceSquad squad = game.policeList[0].squad;
			float slow = squad.getMaxSpeed();
			// Clearing the event id removes the blizzard's effect: the squad's top speed doubles,
			// so the blizzard halves it.
			game.levelData.scenarioEventid = null;
			Assert.Equal(2 * slow, squad.getMaxSpeed(), 3);
			Assert.Equal(0, game.reportGenerator.reportTypes["rep_drug_dealer"].popularity);

			// Every 30 s a unit driving free may get stuck: the report is where it is, shown.
			Func<ReportInstance> block = () => game.reportList.Select(r => r.reportInstance).Concat(game.levelData.statistics.removedReports).FirstOrDefault(r => r.ofType.id == "rep_squadblock");
			// Gives the every-30-s check up to 20 steps of 1 s to produce a squad-block report.
			for (int i = 0; i < 20 && block() == null; i++)
				EngineHost.RunFor(1f);
			// The camera has moved to the stuck unit: its x matches the block report's map
			// position within 0.1.
			Assert.Equal(game.latLonToVect(block().lat, block().lon).x, Camera.main.transform.position.x, 0.1);
		}

		// The first city's last duty (its earthquake's, the second) ends with that much reputation.
		static void EndLevel(float reputation)
		{
			// A fresh profile with its scenario list, so the unlock result depends only on the
			// reputation set here.
			GameManager game = StartDuty("event_sf", 2);
			PlayerProfileManager.profileInstance = new PlayerProfile();
			PlayerProfileManager.profileInstance.campaign.levelList = PlayerProfileManager.profileInstance.CreateScenario(false);
			game.levelData.globalStatistics.reputation = reputation;
			game.endDuty();
		}

		[Fact]
		public void TheLastDutyUnlocksTheNextCityForTheMenuOrWithTooLowAReputationLosesIt()
		{
			// 40 unlocks the next city and 39 doesn't, so the bar lies above 39 and at most 40.
			EndLevel(40f);
			Assert.False(PlayerProfileManager.profileInstance.campaign.levelList[1].locked);
			Assert.True(ScenarioManager.canShowUnlockedCity);
			// The unlocked city becomes lastCityID.
			Assert.Equal("150921582", Preferences.lastCityID);
			// The saved profile shows the level after the first city's id unlocked.
			Assert.Contains("<locked>false</locked>", File.ReadAllText(Path.Combine(dir, "PlayerProfile.xml")).Split("158368533")[1]);

			ScenarioManager.canShowUnlockedCity = false;
			EndLevel(39f);
			Assert.True(PlayerProfileManager.profileInstance.campaign.levelList[1].locked);
			Assert.False(ScenarioManager.canShowUnlockedCity);
			// With too low a reputation the city stays locked and a popup shows the localized
			// city-failed message.
			Assert.Equal(LEManager.Get("popup.message.cityFailed"), PopUpManager.instance.message.text);
		}
	}
}
