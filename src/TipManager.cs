using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;

/// <summary>
/// Menu overlay: the tip of the day and the loader, each as a landscape and a portrait object.
/// While either is shown the main menu buttons are hidden.
/// </summary>
public class TipManager : Singleton<TipManager> {

	public GameObject tip;
	public GameObject tipMobile;
	public GameObject loader;
	public GameObject loaderMobile;
	public Button abortButton;
	public Button abortButtonMobile;
	public Button closeTipButton;
	public Button closeTipButtonMobile;

	// Tips are the localization keys "tip.1" .. "tip.<tipsCount>".
	public int tipsCount = 1;

	/// <summary>
	/// Id of the tip shown last, 0 when none. Static, so a tip still open when the scene changes is
	/// shown again by the next menu.
	/// </summary>
	public static int lastTipId = 0;

	void Start () {
		abortButton.onClick.AddListener (abortDownload);
		abortButtonMobile.onClick.AddListener (abortDownload);
		closeTipButton.onClick.AddListener (changeTipState);
		closeTipButtonMobile.onClick.AddListener (changeTipState);
	}

	void abortDownload () {
		Singleton<MapDownloader>.instance.abortDownload ();
	}

	bool isLandscape () {
		return GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE;
	}

	/// <summary>
	/// Shows the tip; 0 picks a random one.
	/// </summary>
	public void displayTip (int id = 0) {
		if (id == 0) {
			id = Random.Range (1, tipsCount + 1);
		}
		lastTipId = id;

		GameObject shown = isLandscape () ? tip : tipMobile;
		shown.SetActive (true);
		shown.GetComponentInChildren<Text> ().text = LEManager.Get ("tip." + id);
		closeTipButton.gameObject.SetActive (true);
		closeTipButtonMobile.gameObject.SetActive (true);
		setButtonsVisible (false);
	}

	/// <summary>
	/// Closes the open tip, or shows again the pending one (lastTipId) when none is open.
	/// </summary>
	public void changeTipState () {
		if (tip.activeSelf || tipMobile.activeSelf) {
			tip.SetActive (false);
			tipMobile.SetActive (false);
			closeTipButton.gameObject.SetActive (false);
			closeTipButtonMobile.gameObject.SetActive (false);
			lastTipId = 0;
			if (!loader.activeSelf && !loaderMobile.activeSelf) {
				setButtonsVisible (true);
			}
		} else if (lastTipId != 0) {
			displayTip (lastTipId);
		}
	}

	/// <summary>
	/// Shows the loader with the message (and a tip when showTip), hiding the menu buttons.
	/// </summary>
	public void displayLoaderWithTip (string message, bool showTip, bool showLoader) {
		if (showLoader) {
			GameObject shown = isLandscape () ? loader : loaderMobile;
			shown.SetActive (true);
			shown.GetComponentInChildren<Text> ().text = message;
			setButtonsVisible (false);
		}
		if (showTip) {
			displayTip ();
		}
	}

	/// <summary>
	/// Shows or hides the main menu buttons, both layouts.
	/// </summary>
	public void setButtonsVisible (bool visible) {
		GUIMenuManager menu = Singleton<GUIMenuManager>.instance;
		Button[] buttons = { menu.careerButton, menu.freeGameButton, menu.continueButton, menu.creditsButton, menu.extensionsButton,
			menu.careerButtonMobile, menu.freeGameButtonMobile, menu.continueButtonMobile, menu.creditsButtonMobile, menu.extensionsButtonMobile };
		foreach (Button button in buttons) {
			button.gameObject.SetActive (visible);
		}
	}

	/// <summary>
	/// Loads the "Game" scene behind the loader (and the tip of the day).
	/// </summary>
	public IEnumerator levelLoadCoroutine () {
		displayLoaderWithTip (LEManager.Get ("popup.loader.please_wait"), Preferences.showTotd, true);
		AsyncOperation loading = SceneManager.LoadSceneAsync ("Game");
		while (!loading.isDone) {
			yield return null;
		}
	}
}
