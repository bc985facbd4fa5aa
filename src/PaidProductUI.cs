using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls of one add-on in the extensions window.
/// </summary>
[System.Serializable]
public class PaidProductUI
{
    public Button buyButton;
    public Button showDescriptionButton;
    public Toggle activeToggle;
    public Text priceValueText;
    public Text currencyText;
    public GameObject descriptionPanel;
}
