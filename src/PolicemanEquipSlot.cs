/*
 * An equipment slot on a policeman panel. It accepts drops of owned equipment instances, or of
 * equipment types that are bought on the spot. Both paths end in dropToSlot, which reparents the
 * tag through the Slot base and has the owning PolicemanPanel store the instance on its policeman.
 * Collisions with tagged rigidbodies toggle isOnEquipSlot on equipment instances.
 */
using System;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PolicemanEquipSlot : Slot {
    //unity inspector variables
    public PolicemanPanel policemanPanel;

    //local variables
    private DragableTag draggableTag;

    public override GameObject item {
        get {
            // The slot counts as occupied only when it has more than one child. dropToSlot moves a
            // placed tag to first sibling, so GetChild(0) returns that tag.
            if (transform.childCount > 1) {
                return transform.GetChild(0).gameObject;
            } else {
                return null;
            }
        }
    }

    #region Drag n Drop Methods

    public override void OnDrop(PointerEventData eventData) {
        // Safty check
        DragableTag dragable = Singleton<DragHandeler>.instance.tagBeingDragged;
        if (dragable && !item) {
            // If the object is an instance but checkType fails, checkType has already shown the
            // incorrect-type popup. The else-if below then does not match, so only one popup
            // appears.
            if (dragable.gameLogicObject.GetType() == typeof(EquipmentInstance) && checkType(Singleton<GameContent>.instance.getEquipmentTypeById(dragable.gameLogicObject.ofTypeId).type)) {
                EquipmentInstance equipInstance = dragable.gameLogicObject as EquipmentInstance;

                dropToSlot(dragable, equipInstance);
                Debug.Log("OnDrop= EquipmentInstance");

            } else if (dragable.gameLogicObject.GetType() == typeof(EquipmentType) && checkType(((EquipmentType)dragable.gameLogicObject).type)) {
                EquipmentType equipType = dragable.gameLogicObject as EquipmentType;

                // The purchase goes through confirmPurchase and then a yes/no popup. Nothing is
                // charged until buyByDrag runs on yes.
                Singleton<ManagmentManager>.instance.confirmPurchase(() => {
                    Singleton<PopUpManager>.instance.displayPopUp(
                    Singleton<PopUpManager>.instance.replaceValues("popup.message.buyResource", equipType.name.ToLower(), equipType.price.ToString()), () => {
                        // On PopUp 'yes' button click
                        buyByDrag(equipType);

                    }, null);
                });
                Debug.Log("OnDrop= EquipmentType");

            }
        }

    }

    void OnCollisionEnter(Collision collision) {
        Debug.Log("On Collision Enter= " + collision.rigidbody.tag);
        if (collision.rigidbody.tag == "DraggableTag") {
            draggableTag = collision.rigidbody.gameObject.GetComponent<DragableTag>();

            if (draggableTag.gameLogicObject.GetType() == typeof(EquipmentInstance)) {
                (draggableTag.gameLogicObject as EquipmentInstance).isOnEquipSlot = true;
            }

            Debug.Log("Tag=" + draggableTag.tag);
        }
    }


    void OnCollisionExit(Collision collision) {
        Debug.Log("On Collision Exit= " + collision.rigidbody.tag);

        // The tag remembered by OnCollisionEnter is cleared on every exit, whichever rigidbody
        // leaves.
        if (draggableTag != null && draggableTag.gameLogicObject.GetType() == typeof(EquipmentInstance)) {
            (draggableTag.gameLogicObject as EquipmentInstance).isOnEquipSlot = false;
        }
        draggableTag = null;
    }

    #endregion

    public override void dropToSlot(DragableTag dragableTag, GameLogicObject glo) {
        base.dropToSlot(dragableTag, glo);
        dragableTag.transform.SetAsFirstSibling();
        dragableTag.transform.FindChild("xframe").gameObject.SetActive(false);

        policemanPanel.assignEquip(glo as EquipmentInstance, this);
    }

    public override void buyByDrag(GameLogicObject glo) {
        base.buyByDrag(glo);
        // The base call subtracts the type's price first. A new instance and its tag are then
        // built and placed the same way as a dragged instance.
        EquipmentInstance instanceOf = new EquipmentInstance(glo as EquipmentType);
        DragableTag newDrag = ManagmentManager.instance.CreateTag(instanceOf);
        dropToSlot(newDrag, instanceOf);

    }

    public bool checkType(string equipType) {
        if (policemanPanel.policeman != null) {
            // An empty equipment type fits any policeman. With no policeman on the panel, every
            // type is rejected.
            if (equipType == policemanPanel.policeman.type || equipType == string.Empty) {
                return true;
            }
        }
        Singleton<PopUpManager>.instance.displayPopUp(LocalizationEditor.LEManager.Get("popup.message.incorrectType"), null);
        return false;
    }
}
