/*
 * Drag-and-drop for management-screen tags that stand for a game object such as a vehicle or piece
 * of equipment. When a drag starts, the tag decides where it came from, using Origin or a
 * component on its parent. From a resource panel it takes one matching entry out of the level's
 * unassigned list and leaves a clone behind if more remain. From a shop it leaves a clone, and
 * from a squad or policeman slot it unassigns the object. The tag then moves under the canvas and
 * follows the pointer. On release, a tag still parented to the canvas hands its object to the sale
 * popup or back to the unassigned resources, and is destroyed.
 */
using System;
using Call911;
using Call911.Assets;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Unitycoding.UIWidgets;

public class DragableTag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler
{

	private const float DRAGGING_POSITION_OFFSET = 25f;
	
	public GameLogicObject gameLogicObject;
	public Transform myCanvas;

	public GameObject vehicleShop;
	
	/// <summary>
	/// Panel the tag was created for; OnBeginDrag compares it by reference against the
	/// ManagmentManager panels to choose a branch.
	/// </summary>
	public GameObject Origin;
	
	/// <summary>
	/// List label for this kind of resource; it is despawned when the last copy is dragged out.
	/// </summary>
	public GameObject tagLabel;

	private Vector3 tagOffset;
		
	private RectTransform rectTransform;
	
	public bool isEquipSlot = false;

	// Use this for initialization
	private void Start()
	{		
		// Overwrites any inspector values with the manager's canvas and shop panel.
		myCanvas = ManagmentManager.instance.Canvas;
		vehicleShop = ManagmentManager.instance.ShopPanel;
		rectTransform = GetComponent<RectTransform>();
	}
	
	public void assignToLabel(GameObject label)
	{
		tagLabel = label;
	}
	
	/// <summary>
	/// Builds the tag left behind in the list. Vehicles and equipment get a fresh instance made
	/// from the content type with the same type id. Any other object is shared with the original
	/// tag.
	/// </summary>
	private DragableTag clone(GameObject origin)
	{
		// This first object only carries the type id into the branches below.
		GameLogicObject newLogic = new GameLogicObject();
		
		newLogic.ofTypeId = gameLogicObject.ofTypeId;
		
		// The check is an exact type match, so a subclass falls through to the shared-object
		// branch.
		if(gameLogicObject.GetType() == typeof(PoliceVehicleInstance))
		{
			newLogic = new PoliceVehicleInstance(GameContent.instance.getVehicleTypeById(newLogic.ofTypeId));
		}
		else if(gameLogicObject.GetType() == typeof(EquipmentInstance))
		{
			newLogic = new EquipmentInstance(GameContent.instance.getEquipmentTypeById(newLogic.ofTypeId));
		}
		else
		{
			newLogic = gameLogicObject;
		}
		
		DragableTag copy = ManagmentManager.instance.CreateTag(newLogic);
		
		// Joins the same parent as the first sibling; passing false keeps local layout values
		// instead of world position.
		copy.transform.SetParent(this.transform.parent, false);
		copy.transform.SetAsFirstSibling();
		
		copy.Origin = origin;
		
		if(copy.gameLogicObject.GetType() == typeof(PoliceVehicleInstance))
		{
			copy.GetComponent<Image>().color = UnitsColors.instance.getColor((copy.gameLogicObject as PoliceVehicleInstance).ofType.type);
		}
		return copy;
	}
	
	
	/// <summary>
	/// count is the number of matching unassigned entries, taken before removal, so it includes the
	/// dragged one. With 3, a clone stays in the slot and the slot receives 3. With 1 or 0, the
	/// label is despawned because nothing remains.
	/// </summary>
	public void setListCounter(int count){
		if(count > 1)
		{
			DragableTag temp = clone(this.Origin);
			temp.assignToLabel(this.tagLabel);
			
			Slot slot = this.transform.parent.GetComponent<Slot>();
			
			if(slot) {
				slot.updateCounter(count);
			}
			else {
				Debug.LogError("Wrong hierarchy of the 'DragableTag' objects. Can't find 'Slot' object");
			}
		}
		else
		{
			PrefabsDatabase.instance.Despawn(tagLabel);
		}
	}
	
	
	
	public virtual void OnBeginDrag (PointerEventData eventData){
		Debug.Log("On Dragable Tag Event");
		this.GetComponent<LayoutElement>().ignoreLayout = true;

		if(Origin == ManagmentManager.instance.VehiclePanel){
			
			this.setListCounter(GameManager.instance.levelData.unassignedVehicle.FindAll(x => x.ofTypeId == this.gameLogicObject.ofTypeId).Count);
			
			// Removes only the first entry whose type id matches, not necessarily the same
			// instance the tag holds.
			for(int i = 0 ; i < GameManager.instance.levelData.unassignedVehicle.Count ; i++)
			{
				if( GameManager.instance.levelData.unassignedVehicle[i].ofTypeId == this.gameLogicObject.ofTypeId)
				{ 
					GameManager.instance.levelData.unassignedVehicle.RemoveAt(i);
					break;
				}
			}

            Debug.Log("On Dragable Tag Event, Vehicle Panel: Panel Change");

            // After taking an item from a panel, the management sliding panel switches to page 1
            // if it is enabled.
            ScreenOrientationComponent screenOrientation = FindObjectOfType(typeof(ScreenOrientationComponent)) as ScreenOrientationComponent;
            SlidingPanelComponent slidingPanel = screenOrientation.portrait.GetBehaviour(PortraitMode.ID.MANAGEMENT) as SlidingPanelComponent;

            if (slidingPanel.enabled)
            {
                slidingPanel.displayPage(1);
            }  
		}
		else if(Origin == ManagmentManager.instance.EquipmentPanel)
		{
			this.setListCounter(GameManager.instance.levelData.unassignedEquipent.FindAll(x => x.ofTypeId == this.gameLogicObject.ofTypeId).Count);
			
			for(int i = 0 ; i < GameManager.instance.levelData.unassignedEquipent.Count ; i++)
			{
				if( GameManager.instance.levelData.unassignedEquipent[i].ofTypeId == this.gameLogicObject.ofTypeId)
				{ 
					GameManager.instance.levelData.unassignedEquipent.RemoveAt(i);
					break;
				}
			}

            Debug.Log("On Dragable Tag Event, Equipment Panel: Panel Change");

            ScreenOrientationComponent screenOrientation = FindObjectOfType(typeof(ScreenOrientationComponent)) as ScreenOrientationComponent;
            SlidingPanelComponent slidingPanel = screenOrientation.portrait.GetBehaviour(PortraitMode.ID.MANAGEMENT) as SlidingPanelComponent;

            if (slidingPanel.enabled)
            {
                slidingPanel.displayPage(1);
            }             
		}
		else if(Origin == ManagmentManager.instance.ShopPanel)
		{
			// Leaves a clone so the shop keeps showing the item while its copy is dragged.
			DragableTag temp = this.clone(ManagmentManager.instance.ShopPanel);
            temp.GetComponent<Image>().color = UnitsColors.instance.getColor((temp.gameLogicObject as PoliceVehicleType).type);
		}
		else if(Origin == ManagmentManager.instance.EquipmentShopPanel)
		{
			DragableTag temp = this.clone(ManagmentManager.instance.EquipmentShopPanel);
		}
		else if(transform.parent.GetComponent<SlotVehicleSquad>())
		{
            Debug.Log("UnassingVehicle");

            PoliceVehicleInstance pvi = gameLogicObject as PoliceVehicleInstance;
            pvi.unassignThis();
		}
		else if (transform.parent.GetComponent<PolicemanEquipSlot>())
		{
			EquipmentInstance equipment;
			equipment = gameLogicObject as EquipmentInstance;
			// A tag pulled out of a policeman slot gets its list size and frame back before the
			// equipment is unassigned.
			this.GetComponent<RectTransform>().sizeDelta = new Vector2(77f, 77f);
			this.transform.Find("xframe").gameObject.SetActive(true);
			equipment.unassignEquipPol(); 		
		}
		
		
		// Reparenting to the canvas lifts the tag out of its layout. Turning off blocksRaycasts
		// lets pointer raycasts reach whatever lies under the tag.
		DragHandeler.instance.tagBeingDragged = this;
		this.transform.SetParent(myCanvas);
		this.GetComponent<CanvasGroup>().blocksRaycasts = false;
		
	}

	public virtual void OnDrag (PointerEventData eventData){
		this.transform.position = Input.mousePosition;
	}
	
	public virtual void OnEndDrag (PointerEventData eventData){
		this.GetComponent<LayoutElement>().ignoreLayout = false;
		this.GetComponent<CanvasGroup>().blocksRaycasts = true;
		
		
		// Still a direct child of the canvas, so no drop target reparented it.
		if(this.transform.parent == myCanvas)
		{
			// An open sale window takes precedence over returning the object to resources.
			if(PopUpManager.instance.showSaleWindow)
			{
				PopUpManager.instance.showSlot(gameObject);
			}
			
			else if( gameLogicObject.GetType() == typeof(PoliceVehicleInstance) )
			{			
				PoliceVehicleInstance thisVehicle = this.gameLogicObject as PoliceVehicleInstance;
				
				ManagmentManager.instance.addUnassignedVehicle(thisVehicle);
				ManagmentManager.instance.setInResources(tagLabel, ManagmentManager.instance.VehiclePanel);
				
			}
			else if( gameLogicObject.GetType() == typeof(EquipmentInstance))
			{
				GameManager.instance.levelData.unassignedEquipent.Add(gameLogicObject as EquipmentInstance);
				ManagmentManager.instance.addEquipmentLabelForTag(gameLogicObject as EquipmentInstance);
			}
			
			// In every branch here the dragged tag is destroyed; resources get a new label
			// instead.
			Destroy(this.gameObject);
		}
		
		// Cleared whether or not the tag was dropped on a target.
		DragHandeler.instance.tagBeingDragged = null;
	}

    public virtual void SetIconSprite(Sprite sprite)
    {
        // The icon image sits on the first child.
        this.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // The tooltip text is refreshed on hover, except in duty mode.
        if (!GameManager.instance.dutyMode)
        {
            GetComponent<TooltipTrigger>().tooltip = gameLogicObject.getTooltip();
        }
    }
}
