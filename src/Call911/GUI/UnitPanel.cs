using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LocalizationEditor;
using Call911.Behaviour;
using Call911.Managers;
using Call911.Police;

namespace Call911.GUI
{
	/// <summary>
	/// A unit's row in the units tab: its name and status; a click selects the unit.
	/// </summary>
	public class UnitPanel : MonoBehaviour, IPointerClickHandler
	{
		public Text unitName;
		public Text status;
		public Image statusIcon;
		PoliceBase unit;

		/// <summary>
		/// The unit's status changes show here from now on.
		/// </summary>
		public void setForunit(PoliceBase unit)
		{
			this.unit = unit;
			unit.GetComponent<PoliceBehaviourComponent>().relatedPanel = this;
			unitName.text = unit.squad.code ?? LEManager.Get("TeamLabel.Title.UnitNo").Replace("{1}", unit.squad.squadNo.ToString());
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			GameManager.instance.gameEvents.RaiseOnPoliceSelect(unit);
		}

		public void SetStatus(string text, Sprite icon)
		{
			status.text = text;
			statusIcon.sprite = icon;
		}
	}
}
