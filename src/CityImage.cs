using UnityEngine;
using UnityEngine.UI;
using LocalizationEditor;
using Call911.General;

public class CityImage : Singleton<CityImage> {

    public Text text;
    public Image dest;
    public Sprite defaultLoader;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Seet image for selected city, coming form hover over cityButton
    /// </summary>
    /// <param name="cityButton"></param>
    internal void setCity(CityButton cityButton) {

        text.text = cityButton.cityName;
        
        dest.sprite = cityButton.citySprite;
    }
}
