/*
 * Holds the team member shown on a panel and routes equipment placed in its two equip slots to
 * that member's equipment1 or equipment2.
 */
using Call911.GameLogic;
using Call911.General;
using UnityEngine;

public class PolicemanPanel : MonoBehaviour {
    //unity inspector variables
    public TeamMember policeman;
    public PolicemanSlotSquad memberSlot;
    public PolicemanEquipSlot equipSlot1;
    public PolicemanEquipSlot equipSlot2;

    void Start() {

    }

    public void fillFor(TeamMember pman) {
        policeman = pman;
    }

    internal void assignEquip(EquipmentInstance equipInstance, PolicemanEquipSlot policemanEquipSlot) {
        // Slots are matched by reference. policeman must be set beforehand, since it is
        // dereferenced here.
        if (policemanEquipSlot == equipSlot1) {
            policeman.equipment1 = equipInstance;
        } else if (policemanEquipSlot == equipSlot2) {
            policeman.equipment2 = equipInstance;
        }
        equipInstance.assignedToPoliceman = policeman;
    }
}
