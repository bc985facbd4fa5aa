/*
 * Static helpers for error and loading UI; displayErrorPopup sets the shared isError flag that
 * ExternalAssetsManager checks to stop loading.
 */
using UnityEngine;
using UnityEngine.UI;

using Call911.General;

public class NotificationHelper
{
	public static bool isError = false;

	public static void displayErrorPopup(string message)
	{
		// With no AchievementManager, or during an authentication error, nothing is shown and
		// isError keeps its value.
		if ( AchievementManager.instance && !AchievementManager.instance.isAuthenticationError )
		{
			TipManager.instance.tip.SetActive(false);
			TipManager.instance.tipMobile.SetActive(false);
			TipManager.instance.loader.SetActive(false);
			TipManager.instance.loaderMobile.SetActive(false);
			TipManager.instance.abortButton.gameObject.SetActive(false);
			TipManager.instance.abortButtonMobile.gameObject.SetActive(false);
			PopUpManager.instance.cancelButton.gameObject.SetActive(false);
			// The message is a localization key, and Application.Quit is passed as the popup's
			// callback.
			PopUpManager.instance.displayPopUp( LocalizationEditor.LEManager.Get( message ), Application.Quit );
			isError = true;
		}
	}

	public static void displayLoader(string message)
	{
		TipManager.instance.displayLoaderWithTip( message, false, true );
		
		// The tip of the day and the abort buttons appear only when enabled in preferences and
		// when no tip is already visible.
		if(Preferences.showTotd && !TipManager.instance.tip.activeSelf && !TipManager.instance.tipMobile.activeSelf)
		{
			TipManager.instance.displayTip(0);
			TipManager.instance.abortButton.gameObject.SetActive(true);
			TipManager.instance.abortButtonMobile.gameObject.SetActive(true);
		}
	}
}
