/*
 * Shows or hides entries in five management lists by category, driven by a Toggle on the same
 * object. filter reads the toggle state and fetches the lists from the ManagmentManager singleton,
 * then filterAll walks each list's children, inspects the drag tag under each item's second child,
 * and switches the item on or off when its category matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class Filter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Each direct child of collection needs at least two children, since GetChild(1) throws
	/// otherwise. Vehicles match on their vehicle type's type string, while people match only for
	/// the fixed strings "police", "medical" and "fire". Items matching no branch keep their
	/// current active state.
	/// </summary>
	public void filterAll(Transform collection, string type, bool active) {
        foreach (Transform item in collection) {
            Transform drag_vehicle = item.GetChild(1).transform.Find("DragableTag");
            Transform drag_man = item.GetChild(1).transform.Find("DragableTagPoliceman");
            // The exact GetType comparison means subclasses of PoliceVehicleInstance do not take
            // this branch and fall through to the later checks.
            if(drag_vehicle && drag_vehicle.GetComponent<DragableTag>().gameLogicObject.GetType() == typeof(Call911.GameLogic.PoliceVehicleInstance)) {
                Call911.GameLogic.PoliceVehicleType objectToFilter = (drag_vehicle.GetComponent<DragableTag>().gameLogicObject as Call911.GameLogic.PoliceVehicleInstance).ofType;
                if(objectToFilter.type == type) {
                    item.gameObject.SetActive(active);
                }

            } else if(drag_vehicle && drag_vehicle.GetComponent<DragableTag>().gameLogicObject.GetType() == typeof(Call911.GameLogic.PoliceVehicleType)) {
                // Handles tags whose gameLogicObject is the vehicle type itself rather than an
                // instance of it.
                Call911.GameLogic.PoliceVehicleType objectToFilter = drag_vehicle.GetComponent<DragableTag>().gameLogicObject as Call911.GameLogic.PoliceVehicleType;
                if(objectToFilter.type == type) {
                    item.gameObject.SetActive(active);
                }
            } else if((type == "police") && drag_man && drag_man.GetComponent<DragableTagPoliceman>().gameLogicObject.GetType() == typeof(Call911.GameLogic.Policeman)) {
                // For example, type "police" with a Policeman tag toggles the item, while a Medic
                // tag with the same type does not.
                item.gameObject.SetActive(active);
            } else if((type == "medical") && drag_man && drag_man.GetComponent<DragableTagPoliceman>().gameLogicObject.GetType() == typeof(Call911.GameLogic.Medic)) {
                item.gameObject.SetActive(active);
            } else if((type == "fire") && drag_man && drag_man.GetComponent<DragableTagPoliceman>().gameLogicObject.GetType() == typeof(Call911.GameLogic.Fireman)) {
                item.gameObject.SetActive(active);
            }
        }
    }

	public void filter(string  type) {
        Transform squads_grid = Call911.General.Singleton<Call911.Managers.ManagmentManager>.instance.SquadsGrid;
        Transform vehicles_grid = Call911.General.Singleton<Call911.Managers.ManagmentManager>.instance.VehiclesGrid;
        Transform vehicle_shop = Call911.General.Singleton<Call911.Managers.ManagmentManager>.instance.VehicleShop;
        Transform policeman_grid = Call911.General.Singleton<Call911.Managers.ManagmentManager>.instance.PolicemanGrid;
        Transform policeman_shop = Call911.General.Singleton<Call911.Managers.ManagmentManager>.instance.PolicemanShop;
        // The toggle's state is read when this runs, so it must be called after the toggle
        // changes: off hides matching items in all five lists, on shows them again.
        if(!GetComponent<Toggle>().isOn) {
            // Disable
            filterAll(squads_grid, type, false);
            filterAll(vehicles_grid, type, false);
            filterAll(vehicle_shop, type, false);
            filterAll(policeman_grid, type, false);
            filterAll(policeman_shop, type, false);
        } else {
            // Enable
            filterAll(squads_grid, type, true);
            filterAll(vehicles_grid, type, true);
            filterAll(vehicle_shop, type, true);
            filterAll(policeman_grid, type, true);
            filterAll(policeman_shop, type, true);
        }
    }
}
