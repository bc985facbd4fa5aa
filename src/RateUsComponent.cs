/*
 * Runs the rate-us popup. A finished duty sets dutyPlayed, and the next Start shows the popup if
 * rating is still enabled. Rating or choosing never disables it and saves that to PlayerPrefs,
 * while later only hides the popup, so it returns after another duty.
 */
using UnityEngine;
using Call911.General;
using UnityEngine.UI;

public class RateUsComponent : Singleton<RateUsComponent> {

	public GameObject popUp;
	public GameObject alertPanel;
	public Button rateUsButton;
	public Button rateLaterButton;
	public Button rateNeverButton;

	/// <summary>
	/// Set when a duty ends; the menu loaded after it asks for a rating.
	/// </summary>
	public static bool dutyPlayed;
	
	protected override void InitializeSingleton()
	{
		// The buttons are wired once, when the singleton initializes.
		this.rateUsButton.onClick.AddListener( rateUsButton_OnClick );
		this.rateLaterButton.onClick.AddListener( rateLaterButton_OnClick );
		this.rateNeverButton.onClick.AddListener( rateNeverButton_OnClick );
	}

	void Start()
	{
		if (dutyPlayed && PreferencesEdit.instance.isRateUsEnabled)
			displayPopUp();
		// Cleared even when the popup was not shown, so one duty asks at most once.
		dutyPlayed = false;
	}
	
	void rateUsButton_OnClick()
	{
		rateOnMarket();
		PreferencesEdit.instance.isRateUsEnabled = false;
		PlayerPrefs.SetInt ("isRateUsEnabled", PreferencesEdit.instance.isRateUsEnabled ? 1 : 0);
		hidePopUp();
	}
	
	void rateLaterButton_OnClick()
	{		
		hidePopUp();
	}
	
	void rateNeverButton_OnClick()
	{
		PreferencesEdit.instance.isRateUsEnabled = false;
		PlayerPrefs.SetInt ("isRateUsEnabled", PreferencesEdit.instance.isRateUsEnabled ? 1 : 0);
		hidePopUp();
	}

	public void hidePopUp()
	{
		alertPanel.SetActive(false);
		popUp.SetActive(false);
	}

	internal void displayPopUp()
	{
		popUp.SetActive(true);
		alertPanel.SetActive(true);
	}

	public void rateOnMarket() 
	{
		Application.OpenURL("market://details?id=com.drarezo.operator911");
	}
}
