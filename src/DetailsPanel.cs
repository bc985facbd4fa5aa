/*
 * configurePanel docks this window into a ReportWindow: reparented at anchored origin, activated,
 * ordered second among siblings at unit scale, and stored as mainFrame.
 */
using UnityEngine;
using Call911.GUI;
using Call911.Managers;

public class DetailsPanel : BaseWindow
{
	public ReportWindow mainFrame;

	internal void configurePanel(ReportWindow reportWindow)
	{
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		gameObject.transform.SetParent(reportWindow.transform, true);
		gameObject.SetActive(true);
		transform.SetSiblingIndex(1);
		transform.localScale = Vector3.one;
		mainFrame = reportWindow;
	}
}
