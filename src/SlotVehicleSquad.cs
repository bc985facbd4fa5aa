/*
 * Handles the vehicle slot of a squad panel. A dropped tag that already holds a vehicle instance
 * is placed directly; a tag holding a vehicle type goes through a purchase check and a price
 * popup, then buyByDrag creates the instance and its tag. Placing a vehicle assigns it to the
 * squad and rebuilds the member seats to match the vehicle's seat count, padded with empty panels
 * up to four.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Call911.Assets;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;

public class SlotVehicleSquad : Slot {
    public SquadPanel squadPanel;

    public override GameObject item {
        get {
            // More than three children means a tag is present, and the tag is taken to be child 0.
            if (this.transform.childCount > 3) {
                return this.transform.GetChild(0).gameObject;
            }
            else {
                return null;
            }
        }
    }

    public void addEmptySlot(Transform parent) {
        GameObject slot = Singleton<PrefabsDatabase>.instance.Spawn("EmptyPolicemanSlotsPanel");
        slot.transform.SetParent(parent);
    }

    public override void OnDrop(PointerEventData eventData) {
        DragableTag item = Singleton<DragHandeler>.instance.tagBeingDragged;

        // A drop is ignored if nothing is being dragged or the slot is already occupied.
        if (item != null && this.item == null) {
            // GetType compares exact types, so a subclass of either type matches neither branch.
            if (item.gameLogicObject.GetType() == typeof(PoliceVehicleInstance)) {
                dropToSlot(item, item.gameLogicObject as PoliceVehicleInstance);
            }
            else if (item.gameLogicObject.GetType() == typeof(PoliceVehicleType)) {
                PoliceVehicleType policeVehicleType = item.gameLogicObject as PoliceVehicleType;

                // The price popup only appears from the purchase check's callback, and the
                // purchase only happens from the popup's confirm callback.
                Singleton<ManagmentManager>.instance.confirmPurchase(
                    delegate {
                        Singleton<PopUpManager>.instance.displayPopUp(Singleton<PopUpManager>.instance.replaceValues("popup.message.buyResource", policeVehicleType.name, policeVehicleType.price.ToString()),
                                                                            delegate {
                                                                                this.buyByDrag(policeVehicleType);
                                                                            }, null);
                    }
                );
            }
        }
    }

    public override void buyByDrag(GameLogicObject glo) {
        base.buyByDrag(glo);

        PoliceVehicleType policeVehicleType = glo as PoliceVehicleType;
        PoliceVehicleInstance policeVehicleInstance = new PoliceVehicleInstance(policeVehicleType);
        DragableTag tag = Singleton<ManagmentManager>.instance.CreateTag(policeVehicleInstance);
        // The tag is coloured by the vehicle type's category before it is placed.
        tag.GetComponent<Image>().color = Singleton<UnitsColors>.instance.getColor(policeVehicleType.type);

        dropToSlot(tag, policeVehicleInstance);
    }

    public override void dropToSlot(DragableTag dragableTag, GameLogicObject glo) {
        base.dropToSlot(dragableTag, glo);

        squadPanel.policeSquad.assignVehicle(glo as PoliceVehicleInstance);
        // The seat count comes from the vehicle's type looked up by ofTypeId.
        addSeats(Singleton<GameContent>.instance.getVehicleTypeById(glo.ofTypeId).teammembersSeats);
    }

    public void addSeats(int membersSeats) {
        Transform groupPanel = squadPanel.policemanLabels;
        int membersCount = squadPanel.policeSquad.members.Count;

        foreach (Transform slot in groupPanel.transform) {
            // Every panel that lacks an assigned policeman tag is removed; panels with a policeman
            // stay.
            if (!slot.Find("PolicemanSlot_1/DragableTagPoliceman")) {
                GameObject.Destroy(slot.gameObject);
            }
        }

        // Example: 1 member and 3 seats add 2 member slots and 1 empty panel; 3 members and 2
        // seats add 1 empty panel; 5 members add none.
        if (membersCount <= membersSeats) {
            // dodaj slotove za club
            for (int i = membersCount; i < membersSeats; i++) {
                // One member slot is added per free seat, from the current member count up to the
                // seat count.
                Singleton<ManagmentManager>.instance.spawnMemberSlot(groupPanel, squadPanel.policeSquad);
            }

            // dodaj prazne slotove
            for (int i = membersSeats; i < 4; i++) {
                // Empty panels fill the remaining places from the seat count up to four.
                addEmptySlot(groupPanel);
            }

        }
        else {
            // dodaj prazne slotove
            for (int i = 0; i < 4 - membersCount; i++) {
                // When members outnumber seats, padding is based on the member count instead of
                // the seats.
                addEmptySlot(groupPanel);
            }
        }
    }
}
