using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Call911.Managers;

namespace Call911.Report
{
	/// <summary>
	/// A row of the reports tab: number, icon and the seconds left to react. A click selects the
	/// report (the selected unit goes there) and shows it in the report window.
	/// </summary>
	public class ReportPanel : MonoBehaviour, IPointerClickHandler
	{
		public ReportBase related;
		public Text reportNo;
		public Image reportIcon;
		public Text time;

		public void setForReport(ReportBase report) {
			related = report;
			reportIcon.sprite = report.reportInstance.currentIcon;
		}

		public void OnPointerClick(PointerEventData eventData) {
			GameManager.instance.gameEvents.RaiseOnReportSelected(related);
			GameManager.instance.showReportPanel(related.reportInstance);
		}

		void Update() {
			if (related != null)
				time.text = ((int)related.reportInstance.timeLeftToReact).ToString();
		}
	}
}
