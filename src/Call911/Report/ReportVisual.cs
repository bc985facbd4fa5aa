using System.Collections;
using UnityEngine;

namespace Call911.Report
{
	public class ReportVisual : MonoBehaviour
	{
		public SpriteRenderer icon;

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
