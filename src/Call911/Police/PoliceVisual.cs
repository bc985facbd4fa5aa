using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Call911.Managers;

namespace Call911.Police
{
	/// <summary>
	/// The unit's look on the map: status icon, siren, seats and speech bubble; a click selects
	/// the unit.
	/// </summary>
	public class PoliceVisual : MonoBehaviour, IPointerClickHandler
	{
		public SpriteRenderer statusIcon;
		public SpriteRenderer syrene;
		public Text seats;
		public Text bubble;

		public void OnPointerClick(PointerEventData eventData)
		{
			GameManager.instance.gameEvents.RaiseOnPoliceSelect(GetComponent<PoliceBase>());
		}

		public void setSyreneBlue()
		{
			syrene.enabled = true;
			syrene.color = Color.blue;
		}

		public void setSyreneRed()
		{
			syrene.enabled = true;
			syrene.color = Color.red;
		}

		public void setSyreneNone()
		{
			syrene.enabled = false;
		}

		/// <summary>
		/// Shows the seats taken of the unit's vehicle, e.g. "1 / 2".
		/// </summary>
		public void setSeatsTaken(int taken)
		{
			seats.text = GetComponent<PoliceBase>().vehicleSeatsStatus();
		}

		/// <summary>
		/// Shows the text in the unit's speech bubble for the given seconds.
		/// </summary>
		public void SetText(string text, int seconds)
		{
			StopAllCoroutines();
			bubble.text = text;
			bubble.gameObject.SetActive(true);
			StartCoroutine(hideText(seconds));
		}

		IEnumerator hideText(int seconds)
		{
			yield return new WaitForSeconds(seconds);
			bubble.gameObject.SetActive(false);
		}
	}
}
