/*
 * Turns drops onto the resources area into purchase requests. OnDrop reads the dragged tag's game
 * logic object and, for vehicles, equipment or team members coming from the recruitment list, asks
 * ManagmentManager to confirm the purchase through a popup whose accept action calls
 * buyByDragToResources.
 */
using UnityEngine;
using Call911.Managers;
using Call911.GameLogic;
using Call911.General;
using UnityEngine.EventSystems;

public class AllResources : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
		// Unity's implicit bool check on the component: nothing happens when no tag is being
		// dragged.
		if(DragHandeler.instance.tagBeingDragged)
		{
			GameLogicObject obj = DragHandeler.instance.tagBeingDragged.gameLogicObject;
			
			// Exact type comparison, so subclasses of PoliceVehicleType or EquipmentType do not
			// match this branch.
			if(obj.GetType() == typeof(PoliceVehicleType) || obj.GetType() == typeof(EquipmentType))
			{
				// The popup is built inside the callback passed to confirmPurchase; its message
				// fills the object's name and price into the buyResource text, and it has no
				// cancel action.
				Singleton<ManagmentManager>.instance.confirmPurchase(() =>
				                                                              Singleton<PopUpManager>.instance.displayPopUp(
				                                                                  Singleton<PopUpManager>.instance.replaceValues(
				                                                                      "popup.message.buyResource",
				                                                                      obj.getName(),
				                                                                      obj.price.ToString()), () =>
				                                                          Singleton<ManagmentManager>.instance.buyByDragToResources(
				                                                              obj), null));
			}
			else if(obj.GetType().IsSubclassOf(typeof(TeamMember)) && DragHandeler.instance.tagBeingDragged.Origin == ManagmentManager.instance.PolicemanRec)
			{
				// Recruits only when the tag came from PolicemanRec; declining the popup hands the
				// member back through returnShopMember.
				Singleton<ManagmentManager>.instance.confirmPurchase(() =>
				                                                              Singleton<PopUpManager>.instance.displayPopUp(
				                                                                  Singleton<PopUpManager>.instance.replaceValues(
				                                                                      "popup.message.recruit",
				                                                                      obj.getName(),
				                                                                      obj.price.ToString()),
				                                                                  () =>
				                                                          Singleton<ManagmentManager>.instance.buyByDragToResources(
				                                                              obj),
				                                                                  () =>
				                                                                  Singleton<ManagmentManager>.instance.returnShopMember(
				                                                                  	obj)));
			
	            // The dragged tag object is destroyed right away, independent of how the popup is
	            // later answered.
	            Destroy(DragHandeler.instance.tagBeingDragged.gameObject);
			}
		}
        
    }
}
