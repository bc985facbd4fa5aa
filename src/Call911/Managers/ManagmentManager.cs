using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.GameLogic;
using Call911.Assets;
using LocalizationEditor;

namespace Call911.Managers
{
	/// <summary>
	/// Management screen: shop, resources and squads over the level's lists and cash. The panels
	/// below are what DragableTag.Origin is compared with.
	/// </summary>
	public class ManagmentManager : Singleton<ManagmentManager>
	{
		public Transform Canvas;
		public GameObject ShopPanel;
		public GameObject VehiclePanel;
		public GameObject EquipmentPanel;
		public GameObject EquipmentShopPanel;
		public GameObject PolicemanPanel;
		public GameObject PolicemanRec;
		public GameObject SquadList;

		public Transform SquadsGrid;
		public Transform VehiclesGrid;
		public Transform VehicleShop;
		public Transform PolicemanGrid;
		public Transform PolicemanShop;
		public Transform UIRootAssignment;
		public Transform EquipmentGrid;
		public Transform EquipmentShop;
		public GameObject InfrastructurePanel;
		public Transform InfrastructureShop;

		/// <summary>
		/// Shows the level's cash.
		/// </summary>
		public Button cashButton;

		/// <summary>
		/// The infrastructure being placed.
		/// </summary>
		public InfrastructureInst getInfra;

		/// <summary>
		/// The object whose purchase confirmPurchase asked for last.
		/// </summary>
		GameLogicObject confirming;

		/// <summary>
		/// Fills the shop, the resources and the squads from the level that GameManager loaded.
		/// </summary>
		void Start()
		{
			LevelData ld = Singleton<GameManager>.instance.levelData;
			foreach (string id in GameContent.instance.getUnlockedVehicles()) {
				addShopLabel(CreateTag(GameContent.instance.getVehicleTypeById(id)), ShopPanel, VehicleShop);
			}
			foreach (string id in GameContent.instance.getUnlockedEquipment()) {
				addShopLabel(CreateTag(GameContent.instance.getEquipmentTypeById(id)), EquipmentShopPanel, EquipmentShop);
			}
			foreach (InfrastructureType infra in GameContent.instance.allTypeInfrastructure.Values) {
				addShopLabel(CreateTag(infra), InfrastructurePanel, InfrastructureShop);
			}
			ld.recruitablePoliceman.ForEach(returnShopMember);
			ld.squads.ForEach(showSquad);
			showResources();
			setCashButton(ld.cash);
		}

		/// <summary>
		/// Each time the screen shows, the coming duty's calls load.
		/// </summary>
		void OnEnable()
		{
			StartCoroutine(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationsNew(this));
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public bool canBuy(GameLogicObject glo)
		{
			return Singleton<GameManager>.instance.levelData.cash >= glo.price;
		}

		public void subtractAmount(int amount)
		{
			Singleton<GameManager>.instance.levelData.cash -= amount;
			setCashButton(Singleton<GameManager>.instance.levelData.cash);
		}

		public void setCashButton(int cash)
		{
			cashButton.GetComponentInChildren<Text>(true).text = cash + "$";
		}

		/// <summary>
		/// Shows the confirmation only when the dragged object is affordable.
		/// </summary>
		public void confirmPurchase(Action showConfirm)
		{
			if (canBuy(Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject)) {
				confirming = Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject;
				showConfirm();
			}
		}

		public void addUnassignedVehicle(PoliceVehicleInstance vehicle)
		{
			Singleton<GameManager>.instance.levelData.unassignedVehicle.Add(vehicle);
			showResources();
		}

		/// <summary>
		/// A tag for a vehicle, equipment or infrastructure (type or instance), coloured by service.
		/// </summary>
		public DragableTag CreateTag(GameLogicObject glo)
		{
			InfrastructureType infraType = glo as InfrastructureType ?? (glo as InfrastructureInst)?.ofType;
			DragableTag tag = PrefabsDatabase.instance.Spawn(infraType != null ? "DragableTagInfrastructure" : "DragableTag").GetComponent<DragableTag>();
			tag.gameLogicObject = glo;
			tag.myCanvas = Canvas;
			PoliceVehicleType vehicleType = glo as PoliceVehicleType ?? (glo as PoliceVehicleInstance)?.ofType;
			if (vehicleType != null) {
				tag.GetComponent<Image>().color = UnitsColors.instance.getColor(vehicleType.type);
				tag.SetIconSprite(vehicleType.iconSprite);
			} else if (infraType != null) {
				tag.SetIconSprite(infraType.icon);
			}
			return tag;
		}

		public DragableTagPoliceman createTeamMemberTag(TeamMember member)
		{
			DragableTagPoliceman tag = PrefabsDatabase.instance.Spawn("DragableTagPoliceman").GetComponent<DragableTagPoliceman>();
			tag.gameLogicObject = member;
			tag.myCanvas = Canvas;
			tag.setAppearance(member.appearance);
			tag.setPersonType((Sprite)null);
			return tag;
		}

		/// <summary>
		/// A label (ResourcesLabel or ShopLabel prefab) in the grid with the tag in its Slot.
		/// </summary>
		GameObject addLabel(string prefab, DragableTag tag, GameObject origin, Transform grid, string info, bool showInfo)
		{
			Transform label = PrefabsDatabase.instance.Spawn(prefab).transform;
			label.SetParent(grid, false);
			label.Find("Name").GetComponent<Text>().text = tag.gameLogicObject.getName();
			label.Find("Info").GetComponent<Text>().text = info;
			label.Find("Info").gameObject.SetActive(showInfo);
			tag.transform.SetParent(label.Find("Slot"), false);
			tag.Origin = origin;
			tag.assignToLabel(label.gameObject);
			return label.gameObject;
		}

		void addShopLabel(DragableTag tag, GameObject origin, Transform grid)
		{
			addLabel("ShopLabel", tag, origin, grid, tag.gameLogicObject.price + "$", true);
		}

		/// <summary>
		/// Rebuilds the resources: one label per vehicle or equipment type with its count, one per
		/// unassigned member (injured ones marked).
		/// </summary>
		void showResources()
		{
			LevelData ld = Singleton<GameManager>.instance.levelData;
			foreach (Transform label in VehiclesGrid.Cast<Transform>().Concat(EquipmentGrid.Cast<Transform>()).Concat(PolicemanGrid.Cast<Transform>())) {
				label.SetParent(null);
				Destroy(label.gameObject);
			}
			foreach (var group in ld.unassignedVehicle.GroupBy(v => v.ofTypeId)) {
				addLabel("ResourcesLabel", CreateTag(group.First()), VehiclePanel, VehiclesGrid, "X" + group.Count(), group.Count() > 1);
			}
			foreach (var group in ld.unassignedEquipent.GroupBy(e => e.ofTypeId)) {
				addLabel("ResourcesLabel", CreateTag(group.First()), EquipmentPanel, EquipmentGrid, "X" + group.Count(), group.Count() > 1);
			}
			foreach (TeamMember member in ld.unassignedPoliceman) {
				DragableTagPoliceman tag = createTeamMemberTag(member);
				addLabel("ResourcesLabel", tag, PolicemanPanel, PolicemanGrid, string.Empty, false);
				if (member.fighter.healthPoints < 100f) {
					tag.markInjured(member.fighter.healthPoints);
				}
			}
		}

		/// <summary>
		/// Pays and adds the bought type (vehicle, equipment or recruit) to the resources.
		/// </summary>
		public void buyByDragToResources(GameLogicObject glo)
		{
			subtractAmount(glo.price);
			glo.buyThisType();
		}

		/// <summary>
		/// Puts the recruit (back) into the recruit shop.
		/// </summary>
		public void returnShopMember(GameLogicObject glo)
		{
			// A recruit dropped on a seat or the resources ends its drag while its purchase is asked.
			if (glo == confirming && PopUpManager.instance.popUp.activeSelf) {
				return;
			}
			addShopLabel(createTeamMemberTag(glo as TeamMember), PolicemanRec, PolicemanShop);
		}

		public void addUnassignedMember(TeamMember member)
		{
			if (!Singleton<GameManager>.instance.levelData.unassignedPoliceman.Contains(member)) {
				Singleton<GameManager>.instance.levelData.unassignedPoliceman.Add(member);
			}
			showResources();
		}

		/// <summary>
		/// An injured member leaves the squad screen for the resources, marked as injured.
		/// </summary>
		public void returnMemberToResources(TeamMember member)
		{
			addUnassignedMember(member);
		}

		/// <summary>
		/// The member's equipment goes back to the resources (the member is dismissed).
		/// </summary>
		public void removeEquipmentsFromMember(TeamMember member)
		{
			foreach (EquipmentInstance equipment in new[] { member.equipment1, member.equipment2 }.Where(e => e != null)) {
				member.unassingEquipmentFromPoliceman(equipment);
				Singleton<GameManager>.instance.levelData.unassignedEquipent.Add(equipment);
			}
			showResources();
		}

		/// <summary>
		/// The vehicle's tag was dropped nowhere and its vehicle is back in the list: the resources
		/// are shown again (label is the tag's old label).
		/// </summary>
		public void setInResources(GameObject label, GameObject panel)
		{
			showResources();
		}

		public void addEquipmentLabelForTag(EquipmentInstance equipment)
		{
			showResources();
		}

		/// <summary>
		/// Squad panel of a squad: its number or name, then its vehicle, seats and members (fillFor).
		/// </summary>
		void showSquad(PoliceSquad squad)
		{
			SquadPanel squadPanel = PrefabsDatabase.instance.Spawn("SquadPanel").GetComponent<SquadPanel>();
			squadPanel.transform.SetParent(SquadsGrid, false);
			squadPanel.unitNo.text = squad.code ?? LEManager.Get("TeamLabel.Title.UnitNo").Replace("{1}", squad.squadNo.ToString());
			squadPanel.fillFor(squad);
		}

		/// <summary>
		/// A new empty squad (wired to the add squad button).
		/// </summary>
		public void addSquad()
		{
			PoliceSquad squad = new PoliceSquad(Singleton<GameManager>.instance.levelData);
			Singleton<GameManager>.instance.levelData.squads.Add(squad);
			showSquad(squad);
		}

		/// <summary>
		/// Shows the squad's own vehicle in its slot and makes the seats of its type.
		/// </summary>
		public void assignVehicleToSquad(DragableTag tag, SquadPanel squadPanel)
		{
			SlotVehicleSquad slot = squadPanel.GetComponentInChildren<SlotVehicleSquad>();
			tag.transform.SetParent(slot.transform, false);
			tag.Origin = SquadList;
			slot.addSeats(GameContent.instance.getVehicleTypeById(tag.gameLogicObject.ofTypeId).teammembersSeats);
		}

		/// <summary>
		/// Shows a member of the squad in a seat of its own, with the equipment carried.
		/// </summary>
		public void assignTeamMemberToSquad(DragableTagPoliceman tag, Transform labels, TeamMember member)
		{
			PolicemanPanel panel = memberSlot(labels, member.assignedTo);
			panel.transform.SetSiblingIndex(member.assignedTo.members.IndexOf(member));
			tag.transform.SetParent(panel.memberSlot.transform, false);
			tag.Origin = SquadList;
			panel.policeman = member;
			if (member.equipment1 != null) {
				panel.equipSlot1.dropToSlot(CreateTag(member.equipment1), member.equipment1);
			}
			if (member.equipment2 != null) {
				panel.equipSlot2.dropToSlot(CreateTag(member.equipment2), member.equipment2);
			}
		}

		public void spawnMemberSlot(Transform parent, PoliceSquad squad)
		{
			memberSlot(parent, squad);
		}

		PolicemanPanel memberSlot(Transform parent, PoliceSquad squad)
		{
			PolicemanPanel panel = PrefabsDatabase.instance.Spawn("PolicemanSlotsPanel").GetComponent<PolicemanPanel>();
			panel.transform.SetParent(parent, false);
			panel.memberSlot.squad = squad;
			return panel;
		}

		/// <summary>
		/// The squad's vehicles and members go back to the resources.
		/// </summary>
		public void removeSquad(PoliceSquad squad)
		{
			LevelData ld = Singleton<GameManager>.instance.levelData;
			foreach (PoliceVehicleInstance vehicle in squad.vehicles) {
				vehicle.assignedTo = null;
				ld.unassignedVehicle.Add(vehicle);
			}
			foreach (TeamMember member in squad.members) {
				member.assignedTo = null;
				ld.unassignedPoliceman.Add(member);
			}
			ld.squads.Remove(squad);
			showResources();
		}
	}
}
