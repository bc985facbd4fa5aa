/*
 * Drop target for vehicles. It is driven by the static VehicleDragHandeler.itemBeingDragged rather
 * than the DragHandeler singleton used by the other slots.
 */
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotVehicle : MonoBehaviour, IDropHandler {

    public GameObject item {
        get {
            if (transform.childCount > 0) {
                return transform.GetChild(0).gameObject;
            } else {
                return null;
            }
        }
    }

    #region IDropHandler implementation

    public void OnDrop(PointerEventData eventData) {
        if (!item && VehicleDragHandeler.itemBeingDragged != null) {
            GameLogicObject draggedObject = VehicleDragHandeler.itemBeingDragged.GetComponent<DragableTag>().gameLogicObject;
            // Only police vehicle instances are reparented, and any other object is left where it
            // was. The dragged item is expected to carry a DragableTag.
            if (draggedObject.GetType() == typeof(PoliceVehicleInstance)) {
                VehicleDragHandeler.itemBeingDragged.transform.SetParent(transform);
            }
        }
    }

    #endregion
}
