/*
 * Checks the management side of a free game on the city. The tests cover the road graph and the
 * new level's starting state, the save round trip, buying and selling vehicles and recruits,
 * placing a bought station, and refusing equipment of the wrong type. The helpers reach the UI by
 * path under the management canvas, drop draggable tags with a frame after each drop, and read and
 * answer the pop-up.
 */
using System.Linq;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using LocalizationEditor;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Jobs G1 and G2: the Game scene loaded directly on a downloaded city (free game).</summary>
	public class GameSceneTests : GameTest
	{
		const string M = "UIRoot (Management)/Canvas/";
		/// <summary>
		/// The draggable tag sits in the "Slot" child of the grid row at that index. Recruit rows
		/// use the "DragableTagPoliceman" tag.
		/// </summary>
		static GameObject Row(string grid, int index, string tag = "DragableTag") => Find(M + grid).transform.GetChild(index).Find("Slot/" + tag).gameObject;
		/// <summary>
		/// Returns null while the pop-up is hidden, so tests can assert that no pop-up is showing.
		/// </summary>
		static string PopUp() => PopUpManager.instance.popUp.activeSelf ? PopUpManager.instance.message.text : null;
		static void Answer(string button) => Click("PopUpManager/Canvas/PopUp/" + button);
		static void Drag(GameObject tag, GameObject to) { EngineHost.Drag(tag, to); EngineHost.Frame(); }

		[Fact]
		public void GameLoadsTheCityAndANewLevelThenTheSave()
		{
			LevelData level = StartGame().levelData;

			RoadGraph graph = (RoadGraph)AstarPath.active.graphs[0];
			Assert.Equal(49, graph.nodeCount);
			// The nearest-node lookup from a node's own position must return that same node.
			NNInfoInternal nearest = graph.GetNearest((Vector3)graph.nodes[0].position, null, null);
			Assert.Same(graph.nodes[0], nearest.constrainedNode);
			Assert.Equal(100000, level.cash);
			// A new level has three squads in the order police, medical, fire. Each squad has as
			// many members as its first vehicle has seats.
			Assert.Equal(new[] { "police", "medical", "fire" }, level.squads.ConvertAll(s => s.vehicles[0].ofType.type));
			Assert.All(level.squads, s => Assert.Equal(s.vehicles[0].ofType.teammembersSeats, s.members.Count));
			Assert.Equal(level.buyableVehicle.Count, Find(M + "ShopPanel/Grid").transform.childCount);
			Assert.Equal("100000$", Find(M + "CashButton/Text").GetComponent<Text>().text);

			level.cash = 1234;
			level.SaveXML();
			level = StartGame().levelData;

			Assert.Equal(1234, level.cash);
			Assert.Equal(3, level.squads.Count);
			// After the load, a member's assignedTo is the very squad object that holds it.
			Assert.Same(level.squads[0], level.squads[0].members[0].assignedTo);
		}

		[Fact]
		public void BoughtVehicleGoesIntoANewSquadSellingGivesHalfThePriceAndDismissingTakesThatOfficer()
		{
			LevelData level = StartGame().levelData;

			Drag(Row("ShopPanel/Grid", 0), Find(M + "Resources"));
			// Dropping a shop row on Resources asks for confirmation before buying. OK takes 10000
			// from 100000, leaving 90000.
			Assert.Equal("Buy Patrol car for 10000$?", PopUp());
			Answer("OK");
			Assert.Equal(90000, level.cash);
			Assert.Equal("90000$", Find(M + "CashButton/Text").GetComponent<Text>().text);
			Assert.Single(level.unassignedVehicle);

			Click(M + "SquadList/AddSquadButton");
			// The new squad is the fourth row, at index 3, after the level's three squads.
			Transform squad = Find(M + "SquadList/Grid").transform.GetChild(3);
			Drag(Row("Resources/VehiclePanel/Grid", 0), squad.Find("VehicleSlot").gameObject);

			Assert.Empty(level.unassignedVehicle);
			Assert.Equal("ve_patrolcar", level.squads[3].vehicles[0].ofTypeId);
			Assert.Equal(2, squad.GetComponentsInChildren<PolicemanSlotSquad>().Length);

			level.unassignedVehicle.Add(new PoliceVehicleInstance(GameContent.instance.getVehicleTypeById("ve_firetruck")));
			// The fire truck is added straight to the level, and the panel is rebuilt so that a
			// row with a Sell button shows it.
			ManagmentManager.instance.setInResources(null, ManagmentManager.instance.VehiclePanel);
			EngineHost.Frame();
			Click(Find(M + "Resources/VehiclePanel/Grid").transform.GetChild(0).Find("Sell"));
			Answer("OK");
			// Selling returns half of the 25000 price: 90000 + 12500 = 102500.
			Assert.Equal(90000 + 25000 / 2, level.cash);
			Assert.Empty(level.unassignedVehicle);

			// two recruits of one type: dismissing the second takes him, not the first
			for (int i = 0; i < 2; i++) { Drag(Row("PolicemanRec/Grid", 0, "DragableTagPoliceman"), Find(M + "Resources")); Answer("OK"); }
			TeamMember kept = level.unassignedPoliceman[0];
			Assert.Equal(kept.ofTypeId, level.unassignedPoliceman[1].ofTypeId);
			// Row 1's Sell button belongs to the second recruit, so only the first recruit
			// remains.
			Click(Find(M + "Resources/PolicemanPanel/Grid").transform.GetChild(1).Find("Sell"));
			Answer("OK");
			Assert.Equal(new[] { kept }, level.unassignedPoliceman);
		}

		[Fact]
		public void ABoughtStationDroppedOnTheMapStandsAtTheNearestRoadPointAfterALoadTooAndIsAPoliceBase()
		{
			GameManager game = StartGame();
			// With 600000 in cash, buying the station leaves 100000, so it costs 500000.
			game.levelData.cash = 600000;
			Click(M + "InfrastructurePanel/Grid/ShopLabel/Buy");
			WayNode corner = game.cityData.wayNodes.Last();
			Vector3 at = game.latLonToVect(corner.lat, corner.lon);
			GameObject spot = new GameObject("Spot");
			// The drop spot is offset from the road corner by (2, −2, 0). The station is expected
			// to stand exactly at the corner.
			spot.transform.position = at + new Vector3(2f, -2f, 0f);
			Drag(Find("UIRoot (Assignment)/Canvas/InfraPanel/DragableTagInfrastructure"), spot);

			Assert.Equal(100000, game.levelData.cash);
			Assert.True(ManagmentManager.instance.gameObject.activeSelf);
			Assert.False(ManagmentManager.instance.UIRootAssignment.gameObject.activeSelf);
			Assert.Equal(at, game.infastructureList.Last().transform.position);
			game.levelData.SaveXML();

			game = StartGame();
			Assert.Equal(at, game.infastructureList.Last().transform.position);
			Assert.Equal("i_station", game.infastructureList.Last().infrastructure.ofTypeId);
			Click(Duty + "TopPanel/StartDutyButton");
			PoliceBase police = game.policeList.First(p => p.squad.vehicles[0].ofType.type == "police");
			police.transform.position = at;
			// goToBase targets the station's position, so the placed station serves the police as
			// a base.
			police.behaviour.stateOnsite.goToBase();
			Assert.Equal(at, police.behaviour.currentOrder.getTargetPlace());
		}

		[Fact]
		public void PoliceEquipmentIsRefusedOntoAMedicAndARecruitCancelledIsBackInTheShopOnce()
		{
			LevelData level = StartGame().levelData;
			GameObject medicSeat = Find(M + "SquadList/Grid").transform.GetChild(1).Find("Members").GetChild(0).gameObject;

			// Police equipment dropped on the medic's first equipment slot brings up the
			// incorrectType pop-up and leaves the slot empty.
			Drag(Row("EquipmentShopPanel/Grid", 0), medicSeat.transform.Find("EquipSlot_1").gameObject);

			Assert.Equal(LEManager.Get("popup.message.incorrectType"), PopUp());
			Assert.Null(level.squads[1].members[0].equipment1);
			Answer("OK");

			int recruits = level.recruitablePoliceman.Count;
			Drag(Row("PolicemanRec/Grid", 0, "DragableTagPoliceman"), Find(M + "Resources"));
			Assert.NotNull(PopUp());
			// Cancelling the hire leaves the recruit grid, the cash and the unassigned officers as
			// they were.
			Answer("Cancel");

			Assert.Equal(recruits, Find(M + "PolicemanRec/Grid").transform.childCount);
			Assert.Equal(100000, level.cash);
			Assert.Empty(level.unassignedPoliceman);
		}
	}
}
