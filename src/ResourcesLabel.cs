/*
 * A row in the owned-resources list with a Sell button. Start links the row to the scene's Market
 * and reads the game object from the DragableTag under its 'Slot' child. Selling asks for
 * confirmation first. Team members are dismissed: they are removed from the unassigned list, their
 * equipment is removed and the row is destroyed. Vehicles and equipment are sold at the Market
 * price one copy at a time, and the row is destroyed once its stack counter is no longer shown.
 */
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResourcesLabel : MonoBehaviour {
    public GameLogicObject gameLogicObject;

    Market market;
    Slot slot;

    void Start() {
        //Check the links
        market = FindObjectOfType<Market>();
        if (market) {
            // Without a Market, the Sell button gets no listener, since selling needs market for
            // both the price and the cash.
            transform.Find("Sell").GetComponent<Button>().onClick.AddListener(sellThis);
        } else {
            Debug.LogError("Can't find 'Market' component. 'Market' is necessary for this object.");
        }

        slot = transform.Find("Slot").GetComponent<Slot>();
        if (slot) {
            // The 'Slot' child must have at least one child, and the first one must carry a
            // DragableTag for gameLogicObject to be set.
            DragableTag innner = slot.transform.GetChild(0).GetComponent<DragableTag>();
            if (innner) {
                gameLogicObject = innner.gameLogicObject;
            } else {
                Debug.LogError("Wrong hierarchy of the 'ResourcesLabel' objects. Can't find 'DragableTag'");
            }
        } else {
            Debug.LogError("Wrong hierarchy of the 'ResourcesLabel' objects. Can't find 'Slot' object");
        }
    }

    int checkPrice(GameLogicObject logicObject) {

        // Instances are resolved to their type by ofTypeId before Market.GetPrice halves the
        // price. The popup and the cash added therefore both use the type's price.
        if (logicObject.GetType() == typeof(PoliceVehicleInstance)) {
            logicObject = Singleton<GameContent>.instance.getVehicleTypeById(logicObject.ofTypeId);
        } else if (logicObject.GetType() == typeof(EquipmentInstance)) {
            logicObject = Singleton<GameContent>.instance.getEquipmentTypeById(logicObject.ofTypeId);
        }

        return market.GetPrice(logicObject);
    }

    void sellThis() {
        // Objects for which canSell returns false get no popup at all.
        if (gameLogicObject.canSell()) {

            // Switching the type of object
            if (gameLogicObject.GetType().IsSubclassOf(typeof(TeamMember))) {
                Singleton<PopUpManager>.instance.displayPopUp(LocalizationEditor.LEManager.Get("popup.message.dismissMember").Replace("{1}", gameLogicObject.getName()), () => {
                    dismissTeamMember();

                }, () => {
                    // On PopUp 'cancel' button click
                });
            } else {
                Singleton<PopUpManager>.instance.displayPopUp(
                    Singleton<PopUpManager>.instance.replaceValues("popup.message.sellResource", gameLogicObject.getName(), checkPrice(gameLogicObject).ToString()), () => {
                        // On PopUp 'yes' button click
                        sellResource();

                    }, () => {
                        // On PopUp 'cancel' button click
                    }
                );
            }

            Singleton<PopUpManager>.instance.showSaleWindow = true;
        }
    }

    void sellResource() {
        market.AddCash(checkPrice(gameLogicObject));

        // A missing or hidden counter means this row holds one copy, so the row is destroyed. A
        // visible counter means copies remain, so the row stays.
        if (slot.counter == null || !slot.counter.activeSelf) {
            removeResource();
            Destroy(gameObject);
            Debug.Log("On sell and destroy!");
        } else if (slot.counter.activeSelf) {
            removeResource();
            Debug.Log("On sell and delete one from the stack!");
        }
    }

    void removeResource() {
        if (gameLogicObject.GetType() == typeof(PoliceVehicleInstance)) {
            // The counter gets the count from before the removal, and updateCounter subtracts one.
            // So 3 matching vehicles show X2, and 2 hide the counter.
            slot.updateCounter(Singleton<GameManager>.instance.levelData.unassignedVehicle.FindAll(x => x.ofTypeId == gameLogicObject.ofTypeId).Count);
            for (int i = 0; i < Singleton<GameManager>.instance.levelData.unassignedVehicle.Count; i++) {
                if (Singleton<GameManager>.instance.levelData.unassignedVehicle[i].ofTypeId == gameLogicObject.ofTypeId) {
                    // Only the first entry with the same type id is removed, and that need not be
                    // the very instance held by this row.
                    Singleton<GameManager>.instance.levelData.unassignedVehicle.RemoveAt(i);
                    break;
                }
            }
        } else if (gameLogicObject.GetType() == typeof(EquipmentInstance)) {
            slot.updateCounter(Singleton<GameManager>.instance.levelData.unassignedEquipent.FindAll(x => x.ofTypeId == gameLogicObject.ofTypeId).Count);
            for (int i = 0; i < Singleton<GameManager>.instance.levelData.unassignedEquipent.Count; i++) {
                if (Singleton<GameManager>.instance.levelData.unassignedEquipent[i].ofTypeId == gameLogicObject.ofTypeId) {
                    Singleton<GameManager>.instance.levelData.unassignedEquipent.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The member is removed before his equipment goes back (which rebuilds the rows without him),
    /// and the row is destroyed last.
    /// </summary>
    void dismissTeamMember() {
        removeTeamMember();
        Singleton<ManagmentManager>.instance.removeEquipmentsFromMember(gameLogicObject as TeamMember);
        Destroy(gameObject);
    }

    void removeTeamMember() {
        for (int i = 0; i < Singleton<GameManager>.instance.levelData.unassignedPoliceman.Count; i++) {
            // Matched by reference; at most one entry is removed.
            if (Singleton<GameManager>.instance.levelData.unassignedPoliceman[i] == gameLogicObject) {
                Singleton<GameManager>.instance.levelData.unassignedPoliceman.RemoveAt(i);
                break;
            }
        }
    }

}
