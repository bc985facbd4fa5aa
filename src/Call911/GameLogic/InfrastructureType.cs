using UnityEngine;
using Call911.General;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// A building that can be placed on the map (hard-coded in GameContent).
	/// </summary>
	public class InfrastructureType : GameLogicObject
	{
		public string name;
		/// <summary>
		/// Vehicle type housed there ("police", "medical", "fire", "" = none).
		/// </summary>
		public string homeFor;
		public Sprite icon;

		/// <param name="description">Not used (always "").</param>
		public InfrastructureType (string id, string name, string description, int price, string homeFor)
		{
			ofTypeId = id;
			this.name = name;
			this.price = price;
			this.homeFor = homeFor;
			icon = Resources.Load<Sprite> ("Icons/Infrastructure/" + id);
		}

		public override string getName ()
		{
			return name;
		}

		/// <summary>
		/// The bought building waits in getInfra for its place on the map (assignment screen), whose
		/// return button takes it back (AssignmentManager.doNotBuyThis); its tag in the InfraPanel
		/// (the only one there) is dragged onto the map to place it.
		/// </summary>
		public override void buyThisType ()
		{
			InfrastructureInst infra = new InfrastructureInst (this);
			Singleton<GameManager>.instance.levelData.infrastructure.Add (infra);
			Singleton<ManagmentManager>.instance.getInfra = infra;
			Singleton<ManagmentManager>.instance.UIRootAssignment.GetComponent<AssignmentManager> ().Show ();
			Singleton<ManagmentManager>.instance.Hide ();
			Transform panel = Singleton<ManagmentManager>.instance.UIRootAssignment.Find ("Canvas/InfraPanel");
			foreach (DragableTagInfrastructure old in panel.GetComponentsInChildren<DragableTagInfrastructure> ())
				UnityEngine.Object.Destroy (old.gameObject);
			DragableTag tag = Singleton<ManagmentManager>.instance.CreateTag (infra);
			tag.transform.SetParent (panel, false);
			tag.myCanvas = panel.parent;
		}

		public override bool canSell ()
		{
			return false;
		}
	}
}
