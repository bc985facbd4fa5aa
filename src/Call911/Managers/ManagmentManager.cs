using System;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.GameLogic;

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

		/// <summary>
		/// Shows the level's cash.
		/// </summary>
		public Button cashButton;

		/// <summary>
		/// The infrastructure being placed.
		/// </summary>
		public InfrastructureInst getInfra;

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
			cashButton.GetComponentInChildren<Text>().text = cash + "$";
		}

		/// <summary>
		/// Shows the confirmation only when the dragged object is affordable.
		/// </summary>
		public void confirmPurchase(Action showConfirm)
		{
			if (canBuy(Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject)) {
				showConfirm();
			}
		}

		public void addUnassignedVehicle(PoliceVehicleInstance vehicle)
		{
			Singleton<GameManager>.instance.levelData.unassignedVehicle.Add(vehicle);
		}

		// The tag, label and squad handling below is the management job (G2), still to be worked out.

		public DragableTag CreateTag(GameLogicObject glo)
		{
			throw new NotImplementedException();
		}

		public DragableTagPoliceman createTeamMemberTag(TeamMember member)
		{
			throw new NotImplementedException();
		}

		public void buyByDragToResources(GameLogicObject glo)
		{
			throw new NotImplementedException();
		}

		public void returnShopMember(GameLogicObject glo)
		{
			throw new NotImplementedException();
		}

		public void addUnassignedMember(TeamMember member)
		{
			throw new NotImplementedException();
		}

		public void returnMemberToResources(TeamMember member)
		{
			throw new NotImplementedException();
		}

		public void removeEquipmentsFromMember(TeamMember member)
		{
			throw new NotImplementedException();
		}

		public void setInResources(GameObject label, GameObject panel)
		{
			throw new NotImplementedException();
		}

		public void addEquipmentLabelForTag(EquipmentInstance equipment)
		{
			throw new NotImplementedException();
		}

		public void assignVehicleToSquad(DragableTag tag, SquadPanel squadPanel)
		{
			throw new NotImplementedException();
		}

		public void assignTeamMemberToSquad(DragableTagPoliceman tag, Transform labels, TeamMember member)
		{
			throw new NotImplementedException();
		}

		public void spawnMemberSlot(Transform parent, PoliceSquad squad)
		{
			throw new NotImplementedException();
		}

		public void removeSquad(PoliceSquad squad)
		{
			throw new NotImplementedException();
		}
	}
}
