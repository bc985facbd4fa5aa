/*
 * Base drop target for resource slots. OnDrop, buyByDrag and dropToSlot are virtual, so squad and
 * equipment slots can add their own placement rules. updateCounter drives the stack label.
 */
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slot : MonoBehaviour, IDropHandler {

    public GameObject counter;

    public virtual GameObject item {
        get {
            if (transform.childCount > 0) {
                return transform.GetChild(0).gameObject;
            } else {
                return null;
            }
        }
    }

    #region IDropHandler implementation

    public virtual void OnDrop(PointerEventData eventData) {
        // Safty check
        if (!item && Singleton<DragHandeler>.instance.tagBeingDragged != null) {
            Singleton<DragHandeler>.instance.tagBeingDragged.transform.SetParent(transform);
        }

        if (Singleton<DragHandeler>.instance.tagBeingDragged != null) {
            Singleton<DragHandeler>.instance.tagBeingDragged.Origin = Singleton<ManagmentManager>.instance.SquadList;
        }
    }

    #endregion

    public virtual void buyByDrag(GameLogicObject glo) {
        // Only charges the price. Overrides call this first and then create and place the new tag.
        Singleton<ManagmentManager>.instance.subtractAmount(glo.price);

    }

    public virtual void dropToSlot(DragableTag dragableTag, GameLogicObject glo) {
        // worldPositionStays is false, so the tag takes local coordinates under the slot.
        dragableTag.transform.SetParent(transform, false);
        dragableTag.Origin = Singleton<ManagmentManager>.instance.SquadList;
    }

    public void updateCounter(int count) {
        // The count passed in includes the copy about to be removed: 3 shows X2, while 2 or fewer
        // hides the counter.
        if(count > 2) {
            counter.GetComponent<Text>().text = "X" + (count - 1).ToString();
        } else {
            counter.SetActive(false);
        }
    }
}
