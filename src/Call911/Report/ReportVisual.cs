using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Call911.Managers;

namespace Call911.Report
{
	/// <summary>
	/// The report's icon on the map; a click selects the report (the selected unit goes there) and
	/// shows it in the report window.
	/// </summary>
	public class ReportVisual : MonoBehaviour, IPointerClickHandler
	{
		public SpriteRenderer icon;

		public void OnPointerClick(PointerEventData eventData) {
			ReportBase report = GetComponent<ReportBase>();
			GameManager.instance.gameEvents.RaiseOnReportSelected(report);
			GameManager.instance.showReportPanel(report.reportInstance);
		}

		/// <summary>
		/// Blinks the icon three times when a unit is sent to the report.
		/// </summary>
		public void blinkOnSet() {
			StartCoroutine(blink());
		}

		IEnumerator blink() {
			for (int i = 0; i < 6; i++) {
				icon.enabled = !icon.enabled;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}
