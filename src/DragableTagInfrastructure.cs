/*
 * Tag for a bought infrastructure object. Dropping it places the object at the road node nearest
 * the drop, hides the assignment UI and brings management back, then runs the shared end-of-drag
 * handling.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Call911.GameLogic;
using Call911.Managers;
using Call911.General;

public class DragableTagInfrastructure : DragableTag
{

	public GameObject UIRootManagement;
	public Transform UIRootAssignment;

	public GameObject cityData;

	// Use this for initialization
	void Start()
	{
		// Looked up by object name.
		UIRootManagement = GameObject.Find("UIRoot (Management)");
		UIRootAssignment = ManagmentManager.instance.UIRootAssignment;
	}

	public void changeUI()
	{
		ManagmentManager.instance.UIRootAssignment.GetComponent<AssignmentManager>().Show();
		UIRootManagement.GetComponent<ManagmentManager>().Hide();
	}

    /// <summary>
    /// The bought building's tag dropped on the map: the building stands at the road point nearest
    /// the drop, and management shows again.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        InfrastructureInst infra = gameLogicObject as InfrastructureInst;
        if (infra != null)
        {
            Vector3 drop = eventData.pointerCurrentRaycast.worldPosition;
            // Sorts every way node by world-space distance from the drop point and takes the
            // closest. First throws if the city has no way nodes.
            WayNode node = GameManager.instance.cityData.wayNodes.OrderBy(n => Vector3.Distance(GameManager.instance.latLonToVect(n.lat, n.lon), drop)).First();
            infra.mp = new MapPlace { lat = node.lat, lon = node.lon };
            GameManager.instance.placeInfrastructure(infra).setSprite();
            UIRootAssignment.GetComponent<AssignmentManager>().Hide();
            ManagmentManager.instance.gameObject.SetActive(true);
        }
        // Runs after placement, so the base still resets the layout and raycast flags and clears
        // DragHandeler's dragged tag.
        base.OnEndDrag(eventData);
    }

    public override void SetIconSprite(Sprite sprite)
    {
        // Unlike the base, the icon is this object's own Image.
        this.GetComponent<Image>().sprite = sprite;
    }
}
