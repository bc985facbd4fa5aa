using System;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using LocalizationEditor;

/// <summary>
/// One modal dialog: a message with OK and Cancel, or a title over a list of city buttons
/// (citiesContainer). Closing it by either button runs that button's action, if any.
/// </summary>
public class PopUpManager : Singleton<PopUpManager> {

	public GameObject popUp;
	public GameObject alertPanel;
	public Text message;
	public Button okButton;
	public Button cancelButton;
	public Transform citiesContainer;

	/// <summary>
	/// Set while a sale popup is open; a tag dropped outside any slot then goes to showSlot.
	/// </summary>
	public bool showSaleWindow;

	Action onYes;
	Action onNo;

	protected override void InitializeSingleton() {
		okButton.onClick.AddListener(okButton_OnClick);
		cancelButton.onClick.AddListener(cancelButton_OnClick);
	}

	void okButton_OnClick() {
		// Taken before hiding, so an action may open the next popup.
		Action action = onYes;
		hidePopUp();
		if (action != null)
			action();
	}

	void cancelButton_OnClick() {
		Action action = onNo;
		hidePopUp();
		if (action != null)
			action();
	}

	/// <summary>
	/// The cancel button is left as it is, so a caller may hide it around this call.
	/// </summary>
	public void displayPopUp(string msg, Action onYes = null, Action onNo = null) {
		this.onYes = onYes;
		this.onNo = onNo;
		message.text = msg;
		okButton.gameObject.SetActive(true);
		citiesContainer.gameObject.SetActive(false);
		popUp.SetActive(true);
		alertPanel.SetActive(true);
	}

	/// <summary>
	/// Empties citiesContainer; the caller then adds the buttons.
	/// </summary>
	public void displayPopUpWithList(string title) {
		onYes = null;
		onNo = null;
		message.text = title;
		foreach (Transform child in citiesContainer) {
			Destroy(child.gameObject);
		}
		okButton.gameObject.SetActive(false);
		citiesContainer.gameObject.SetActive(true);
		popUp.SetActive(true);
		alertPanel.SetActive(true);
	}

	public void hidePopUp() {
		alertPanel.SetActive(false);
		popUp.SetActive(false);
		cancelButton.gameObject.SetActive(true);
		showSaleWindow = false;
	}

	/// <summary>
	/// Text of the key with {1} and {2} replaced.
	/// </summary>
	public string replaceValues(string locKey, string value1, string value2) {
		return LEManager.Get(locKey).Replace("{1}", value1).Replace("{2}", value2);
	}

	/// <summary>
	/// The tag was dropped for the open sale, whose answer sells its object or puts it back, so the
	/// tag is only hidden here (its caller destroys it).
	/// </summary>
	public void showSlot(GameObject tag) {
		tag.SetActive(false);
	}
}
