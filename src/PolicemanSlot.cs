/*
 * A drop target that takes the dragged tag as its child when it has none. Unlike Slot, it leaves
 * the tag's Origin unchanged.
 */
using Call911.GameLogic;
using Call911.General;
using UnityEngine;
using UnityEngine.EventSystems;

public class PolicemanSlot : MonoBehaviour, IDropHandler {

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
        if (!item && Singleton<DragHandeler>.instance.tagBeingDragged != null) {
            Singleton<DragHandeler>.instance.tagBeingDragged.transform.SetParent(transform);

            // The scale is reset to one after reparenting, so the tag keeps unit scale under this
            // transform.
            Singleton<DragHandeler>.instance.tagBeingDragged.transform.localScale = Vector3.one;
        }
    }

    #endregion
}
