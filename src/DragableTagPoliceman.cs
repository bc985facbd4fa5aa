/*
 * Tag for a team member. It draws the member's portrait from layered Resources sprites plus a
 * status icon, and overrides the drag handlers. Dragging is ignored while the member is injured or
 * the duty summary is showing. Starting a drag from the policeman panel removes the member from
 * the unassigned list. From recruitment it despawns the label, and from a squad it unassigns the
 * member and tidies the squad's panels. A release that leaves the tag on the canvas returns a
 * recruit to the shop, opens the sale popup, or re-adds the member as unassigned, and then
 * destroys the tag.
 */
using UnityEngine;
using Call911.GameLogic;
using Call911.General;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Call911.Managers;
using Call911.Assets;

public class DragableTagPoliceman : DragableTag, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
	private Image personType;

    /// <summary>
    /// Set only by markInjured and never cleared here; it blocks all three drag handlers.
    /// </summary>
    private bool injured;

	

	// Use this for initialization
	void Start()
	{
		myCanvas = ManagmentManager.instance.Canvas;
	}


	public void setPersonType(EventPerson e)
	{		
		this.setPersonType(e.getTypeSprite());
	}
	/// <summary>
	/// A null sprite hides the icon.
	/// </summary>
	public void setPersonType(Sprite img)
	{
		if(img != null)
		{
			personType.gameObject.SetActive(true);
			personType.sprite = img;
		}
		else		
		{
			personType.gameObject.SetActive(false);			
		}		
	}

	public void setAppearance(PersonDetails pd){

		// With a photo, the head uses the photo and the other facial layers get the literal path
		// "null". setImage hides any part whose sprite does not load.
		if (pd.photo != string.Empty) {
			setImage("Head", pd.photo, pd.colord);
			setImage("Neck", "Faces/"+pd.faceRoot+"Neck0", pd.colord);
			setImage("Face", "null", pd.colord);
			setImage("Hair", "null", pd.colord);
			setImage("Beard", "null", pd.colord);
			setImage("Glasses", "null", pd.colord);
		} else {
			// Only Head and Face are tinted. For example, faceRoot "A" with headNo 2 loads
			// "Faces/AHead_2".
			setImage("Head","Faces/"+pd.faceRoot+"Head_"+pd.headNo, pd.colord, true);
			setImage("Neck","Faces/"+pd.faceRoot+"Neck", pd.colord);
			setImage("Face","Faces/"+pd.faceRoot+"Face_"+pd.faceNo, pd.colord, true);
			setImage("Hair","Faces/"+pd.faceRoot+"Hair_"+pd.hairNo, pd.colord);
			setImage("Beard","Faces/"+pd.faceRoot+"Beard_"+pd.beardNo, pd.colord);
			setImage("Glasses","Faces/"+pd.faceRoot+"Glasses_"+pd.glassesNo, pd.colord);
		}
		
		
		setImage("Rank","Icons/Ranks/rank_" + pd.rank+"", pd.colord);
		setImage("Hat","Faces/Hat_" + pd.hatNo +"", pd.colord);

	}
	private void setImage(string partName, string spritePath, Color colord, bool setc=false)
	{
		// A part whose sprite loads gets that sprite, and the colour only when setc is true. A
		// part with no loaded sprite is deactivated.
		Sprite s = Resources.Load<Sprite>(spritePath);
		Image i = this.transform.Find(partName).GetComponent<Image>();
		if(s && i)
		{
			i.sprite = s;
			if(setc)
			{
				i.color = colord;
			}
		}
		else if(i)
		{
			i.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fits the tag into a details view at 50×50, centred.
	/// </summary>
	internal void setForDetails(Transform toParent)
	{
		this.transform.SetParent(toParent, false);
		this.transform.localScale = new Vector3(1, 1, 1);
		this.transform.localPosition = new Vector3(0, 0, 0);
		(this.transform as RectTransform).anchoredPosition = new Vector2(0, 0);
		(this.transform as RectTransform).sizeDelta = new Vector2(50, 50);
	}

	public override void OnBeginDrag (PointerEventData eventData){

		// When blocked, the tag keeps its layout and is never registered as dragged.
		if (injured || GameManager.instance.dutySummary.gameObject.activeSelf)
		{
			return;		
		}

		this.GetComponent<LayoutElement>().ignoreLayout = true;

		
		if(Origin == ManagmentManager.instance.PolicemanPanel){
			
			// Removed by reference, unlike the base's match on type id.
			GameManager.instance.levelData.unassignedPoliceman.Remove(gameLogicObject as TeamMember);	
			PrefabsDatabase.instance.Despawn(tagLabel);	
			
			Debug.Log("On Dragable Policeman Tag Event, Policeman Panel: Panel Change");
			
            ScreenOrientationComponent screenOrientation = FindObjectOfType(typeof(ScreenOrientationComponent)) as ScreenOrientationComponent;
            SlidingPanelComponent slidingPanel = screenOrientation.portrait.GetBehaviour(PortraitMode.ID.MANAGEMENT) as SlidingPanelComponent;

            if (slidingPanel.enabled) {
                slidingPanel.displayPage(1);
            }
		}
		else if(Origin == ManagmentManager.instance.PolicemanRec){
			PrefabsDatabase.instance.Despawn(tagLabel);			
		}
        else if(Origin == ManagmentManager.instance.SquadList){
			Debug.Log("UnassingPoliceman");
			TeamMember member = gameLogicObject as TeamMember;
			// Read before unassignThis so the squad is still known afterwards.
			PoliceSquad s = member.assignedTo;
            int size = 0;

            member.unassignThis();

            // Each equipment tag is the first child of its slot on the owning PolicemanPanel.
            if (member.equipment1 != null)
            {
                DestroyObject(transform.parent.parent.GetComponent<PolicemanPanel>().equipSlot1.transform.GetChild(0).gameObject);
            }
            if (member.equipment2 != null)
            {
                DestroyObject(transform.parent.parent.GetComponent<PolicemanPanel>().equipSlot2.transform.GetChild(0).gameObject);
            }
			transform.parent.parent.GetComponent<PolicemanPanel>().policeman = null;
			// With a vehicle, seats come from the first vehicle's type. If members.Count, read
			// after unassigning, still reaches that number, this panel is removed and the
			// placeholders are rebuilt: existing ones are destroyed and 4 - n new ones spawned, so
			// n = 3 gives one.
			if (s.vehicles.Count != 0)
			{
				size = GameContent.instance.getVehicleTypeById(s.vehicles[0].ofTypeId).teammembersSeats;	
				int n = s.members.Count;			
				if(n >= size)
				{
					Destroy(transform.parent.parent.gameObject);
					
					foreach(Transform elem in s.squadLabel.policemanLabels)
					{
						if (elem.name == "EmptyPolicemanSlotsPanel"){
							Destroy(elem.gameObject);				
						}					
					}
					for (int i = 1; i <= 4-n; i++)
					{
						GameObject newMember = PrefabsDatabase.instance.Spawn("EmptyPolicemanSlotsPanel");
						newMember.transform.SetParent(transform.parent.parent.parent);							
					}
					
				}
			}
			

        
        }//team member is in squad and we want to drag him to unassigned;
		
		DragHandeler.instance.tagBeingDragged = this;
		this.transform.SetParent(myCanvas.transform);
		this.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	public override void OnDrag (PointerEventData eventData){

		if (injured || GameManager.instance.dutySummary.gameObject.activeSelf)
		{
			return;		
		}

		this.transform.position = Input.mousePosition;
	}

	public override void OnEndDrag (PointerEventData eventData){
		if (injured || GameManager.instance.dutySummary.gameObject.activeSelf)
		{
			return;		
		}

		this.GetComponent<LayoutElement>().ignoreLayout = false;
		this.GetComponent<CanvasGroup>().blocksRaycasts = true;
		
		if(this.transform.parent == myCanvas.transform)
		{
			if(Origin == ManagmentManager.instance.PolicemanRec){
				// Unity's overloaded check for whether this component still exists.
				if(this){
				ManagmentManager.instance.returnShopMember(gameLogicObject);
				}
			}
			else if (PopUpManager.instance.showSaleWindow){
				PopUpManager.instance.showSlot(gameObject);
			}
			else
			{
				ManagmentManager.instance.addUnassignedMember(gameLogicObject as TeamMember);
			}
			Destroy(this.gameObject);
		}
		DragHandeler.instance.tagBeingDragged = null;
	}

    internal void markInjured(float hp)
    {
        if (!personType.gameObject.activeSelf) {
            personType.gameObject.SetActive(true);
        }

        // hp of 50 or more shows the injured icon; 49.9 shows the heavily injured one.
        if (hp >= 50f)
        {
            personType.sprite = Resources.Load<Sprite>("Icons/PersonIcons/PersonIcon_Injured");
        }
        else
        {
            personType.sprite = Resources.Load<Sprite>("Icons/PersonIcons/PersonIcon_HeavyInjured");
        }
        injured = true;
    }
}
