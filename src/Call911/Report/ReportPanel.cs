using UnityEngine;
using UnityEngine.UI;

namespace Call911.Report
{
	/// <summary>
	/// A row of the reports tab: number, icon and the seconds left to react.
	/// </summary>
	public class ReportPanel : MonoBehaviour
	{
		public ReportBase related;
		public Text reportNo;
		public Image reportIcon;
		public Text time;

		public void setForReport(ReportBase report) {
			related = report;
			reportIcon.sprite = report.reportInstance.currentIcon;
		}

		void Update() {
			if (related != null)
				time.text = ((int)related.reportInstance.timeLeftToReact).ToString();
		}
	}
}
