/*
 * Sells items dragged onto the market area. OnDrop filters the current drag held by the
 * DragHandeler singleton, sell asks for confirmation through PopUpManager, and AddCash credits the
 * level's cash and refreshes the cash button. Team members get a dismiss prompt instead of a
 * price. Other objects are priced at half their type's price.
 */
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Market : MonoBehaviour, IDropHandler {
    public void OnDrop(PointerEventData eventData) {
        // A drop is ignored unless a tag is being dragged and its object allows selling. Tags
        // whose Origin is ManagmentManager's PolicemanRec are refused as well.
        if (Singleton<DragHandeler>.instance.tagBeingDragged != null &&
            Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject.canSell() &&
            Singleton<DragHandeler>.instance.tagBeingDragged.Origin != ManagmentManager.instance.PolicemanRec) {

            GameLogicObject objectToSell = Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject;

            sell(objectToSell);

        }
    }

    void sell(GameLogicObject objectToSell) {
        // Switching the type of object
        if (objectToSell.GetType().IsSubclassOf(typeof(TeamMember))) {
            // For team members, yes strips their equipment through ManagmentManager, and cancel
            // adds them back as unassigned members.
            Singleton<PopUpManager>.instance.displayPopUp(LocalizationEditor.LEManager.Get("popup.message.dismissMember").Replace("{1}", objectToSell.getName()), () => {
                Singleton<ManagmentManager>.instance.removeEquipmentsFromMember(objectToSell as TeamMember);

            }, () => {
                Singleton<ManagmentManager>.instance.addUnassignedMember(objectToSell as TeamMember);

            });
        } else {
            // An instance is swapped for its type, looked up by ofTypeId, so the name and price
            // shown come from the type.
            if (objectToSell.GetType() == typeof(PoliceVehicleInstance)) {
                objectToSell = Singleton<GameContent>.instance.getVehicleTypeById(objectToSell.ofTypeId);
            } else if (objectToSell.GetType() == typeof(EquipmentInstance)) {
                objectToSell = Singleton<GameContent>.instance.getEquipmentTypeById(objectToSell.ofTypeId);
            }

            int price = GetPrice(objectToSell);

            Singleton<PopUpManager>.instance.displayPopUp(
                Singleton<PopUpManager>.instance.replaceValues("popup.message.sellResource", objectToSell.getName(), price.ToString()), () => {
                    // On PopUp 'yes' button click
                    AddCash(price);

                }, () => {
                    // On PopUp 'cancel' button click
                    objectToSell.buyThisType();
                }
            );
        }

        Singleton<PopUpManager>.instance.showSaleWindow = true;
    }

    public int GetPrice(GameLogicObject objectToSell) {
        // Integer division rounds down, so a price of 15 sells for 7.
        return objectToSell.price / 2;
    }

    public void AddCash(int cash) {
        Singleton<GameManager>.instance.levelData.cash += cash;
        Singleton<ManagmentManager>.instance.setCashButton(Singleton<GameManager>.instance.levelData.cash);
    }
}
