/*
 * Drives a report panel's address area: setAddress shows the resolved street in upper case with
 * coordinates and hides the progress slider, while setLocalizer clears the street and shows the
 * slider during lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddressPanel : MonoBehaviour
{
	public Text street;
	public Text lonlat;
	public Text header;
	public Slider slider;

	public void setAddress(Call911.GameLogic.ReportInstance report)
	{
		slider.gameObject.SetActive(false);
		header.text = LocalizationEditor.LEManager.Get("ReportPanel.Title.Address");
		street.text = report.address.ToUpper();
		// F6 formats each coordinate with six decimal places.
		lonlat.text = "lat: " + report.lat.ToString("F6") + " lon: " + report.lon.ToString("F6");
	}

	public void setLocalizer()
	{
		header.text = LocalizationEditor.LEManager.Get("ReportPanel.Title.Locating");
		street.text = string.Empty;
		slider.gameObject.SetActive(true);
	}
}
