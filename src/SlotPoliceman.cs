/*
 * A standalone drop target that behaves like Slot.OnDrop: the dragged tag becomes a child only
 * when the slot is empty.
 */
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotPoliceman : MonoBehaviour, IDropHandler {

    #region IDropHandler implementation

    public GameObject item {
        get {
            if (transform.childCount > 0) {
                return transform.GetChild(0).gameObject;
            } else {
                return null;
            }
        }
    }

    public void OnDrop(PointerEventData eventData) {
        if (!item && Singleton<DragHandeler>.instance.tagBeingDragged != null) {
            Singleton<DragHandeler>.instance.tagBeingDragged.transform.SetParent(transform);
        }

        // Origin is set to SquadList on any drop made during a drag, even when the slot was
        // already full.
        if (Singleton<DragHandeler>.instance.tagBeingDragged != null) {
            Singleton<DragHandeler>.instance.tagBeingDragged.Origin = Singleton<ManagmentManager>.instance.SquadList;
        }
    }

    #endregion
}
