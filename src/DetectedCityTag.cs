/*
 * Handles a button for a city found by detection: with a cityId it starts the downloader's map
 * check, otherwise a translator check by name.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizationEditor;

using Call911.General;

public class DetectedCityTag : MonoBehaviour {

    public string cityId;
    public string cityName;
    public int population;

    void Start() {
        GetComponent<Button>().onClick.AddListener(chooseCity);
    }

    public void chooseCity() {
        // Only null counts as missing, so an empty id still takes the map-check path.
        if(cityId != null) {
            StartCoroutine(Singleton<MapDownloader>.instance.checkMaps(cityId, cityName));
        } else {
            StartCoroutine(Singleton<MapDownloader>.instance.checkTranslator(cityName)); 
        }
    }
}
