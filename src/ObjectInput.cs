using System;
using UnityEngine;
using Call911.Police;

using Call911.KeyHinting;
using Call911.News;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;

public class ObjectInput : BaseComponent<ObjectInput>, IInitializable {

	/// <summary>
	/// Seconds; two left clicks closer than this count as a double click.
	/// </summary>
	private const float MAX_DOUBLE_CLICK_TIME	= 0.5f;			// Max time between double click
	
	private float previousClickTime;
	
	// Use this for initialization
	public void Initialize ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void Start()
	{
	}

	
	
	// Handle the TapGesture's Tapped event
	void Tapped(object sender, EventArgs eventArgs)
	{		
		// Make sure GUI element isn't being clicked on
		if ( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () ) {
			// Taps over UI elements must not reach the building underneath.
			return;
		}
		
		// In duty mode a tap sends the selected team to this object's position.
		if (GameManager.instance.dutyMode) {
			Debug.Log("OBJECT TAPPED:" + this.GetComponent<ObjectBase>());
			(GameManager.instance.SelectedPoliceTeam.Behaviour as Call911.Behaviour.PoliceBehaviourComponent).getState().goToBase(transform.position);
		}
		else {
			Debug.Log("object base:" + this.GetComponent<ObjectBase>());
		}
	}
	
	void OnMouseOver() {
		// Check if mouse is over GUI element
		if ( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () ) {
			return;
		}
		
		// The time is stored on every click, so a triple click counts as two double clicks.
		if (Input.GetMouseButtonDown(0)) {
			// Check if double click
			if (Time.time - previousClickTime < MAX_DOUBLE_CLICK_TIME) {
				Debug.Log ("Report double click");
				if (GameManager.instance.SelectedPoliceTeam!= null) {
					GameManager.instance.SelectedPoliceTeam.behaviour.getState().goToBase(transform.position);
					// Outside duty mode this building also becomes the squad's assigned place,
					// which setDefaultLocation uses.
					if (!GameManager.instance.dutyMode) {
						GameManager.instance.SelectedPoliceTeam.squad.assignedToPlace = this.GetComponentInParent<ObjectBase>().infrastructure.mp;
					}
				}
			}		
			// Store time of last click
			previousClickTime = Time.time;
		}
	}
}
