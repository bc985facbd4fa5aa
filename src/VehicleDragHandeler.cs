using UnityEngine;
using UnityEngine.EventSystems; // Required when using Event data.
using Call911.Assets;
using Call911.General;

public class VehicleDragHandeler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    public static GameObject itemBeingDragged;
    Vector3 startPosition;
    Transform startParent;
    GameObject myCanvas;
    public GameObject myVehiclePanel;

    void Start() {
        myCanvas = GameObject.Find("Canvas");
        myVehiclePanel = transform.parent.parent.gameObject;
    }

    #region IBeginDragHandler implementation
    /// <summary>
    /// The dragged item is reparented to the canvas so it draws above the other panels. Raycasts
    /// are turned off so the drop target under the pointer receives the drop.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        itemBeingDragged = gameObject;
        startPosition = transform.position;
        startParent = transform.parent;
        itemBeingDragged.transform.SetParent(myCanvas.transform);
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
    #endregion

    #region IDragHandler implementation
    public void OnDrag(PointerEventData eventData) {
        transform.position = Input.mousePosition;
    }
    #endregion

    #region IEndDragHandler implementation
    /// <summary>
    /// If no drop handler reparented the item, it is still under the canvas and is returned to
    /// where it started. Otherwise the panel it left is despawned.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        itemBeingDragged = null;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        if (transform.parent == myCanvas.transform) {
            transform.position = startPosition;
            transform.SetParent(startParent);
        } else if (myVehiclePanel) {
            Singleton<PrefabsDatabase>.instance.Despawn(myVehiclePanel);
        }
    }
    #endregion
}
