/*
 * Handles one entry in a list of downloaded cities. The first pointer enter over an entry that is
 * not currently shown loads its small image and shows it in CityImage. A later enter while it is
 * shown either offers a map update, if the map is outdated, or starts a free game on it. isOnTouch
 * blocks further enters until the mouse button is released, so one press does not both select and
 * start. The close button deletes the map files after confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Call911.GameLogic;
using Call911.Managers;
using Call911.General;
using LocalizationEditor;

public class CityButton : MonoBehaviour, IPointerEnterHandler {
    public string cityId;
    public string cityName;
    public int population;
    public bool isClicked;
    bool isOnTouch;

    public Sprite citySprite;

    void Start() {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(chooseCity);
        // The close button must be a direct child named CloseButton.
        transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(confirmDelete);
    }

    private void confirmDelete() {
        Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.remove").Replace("{1}", cityName), deleteCity);
    }

    void deleteCity() {
        Singleton<GUIMenuManager>.instance.deleteMapFiles(cityId);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    ///       Commands to update downloader and delete this city element from the list
    /// </summary>
    void updateThisCity() {
        // The entry is destroyed right after starting the update coroutine, which runs on the
        // GUIMenuManager's behalf from this component.
        StartCoroutine(Singleton<GUIMenuManager>.instance.updateMap(cityId));
        GameObject.Destroy(gameObject);
    }

    public void chooseCity() {
    }

    public void loadImage() {
        // Loaded once and cached; later hovers reuse the sprite.
        if (citySprite == null) {
            citySprite = TextureLoader.LoadSpriteFromTexture(Application.persistentDataPath + "/Maps/" + cityId + "BCGsmall.png");
        }
    }

    void Update() {
        // Releasing the mouse clears the touch guard, so the next enter can act again.
        if (Input.GetMouseButtonUp(0) && isOnTouch) {
            isOnTouch = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if(isOnTouch) {
            return;
        }
        // Compares by the shown name, so two entries with the same name count as the same
        // selection.
        if (CityImage.instance.text.text != this.cityName) {
            loadImage();
            CityImage.instance.setCity(this);
            isOnTouch = true;
        }
        else {
            if (Singleton<GUIMenuManager>.instance.isOutatedMap(cityId)) {
                Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.outdatedMap"), 
                delegate {
                    updateThisCity();
                }, null);

            }
            else {
                // A free game runs with no scenario and career mode off, unlike City.chooseCity.
                Preferences.currentScenario = null;
                LevelData.careerMode = false;
                Singleton<GUIMenuManager>.instance.StartOnMap(cityId);

            }
        }

    }

    /// <summary>
    /// Fills tag with city name
    /// </summary>
    /// <param name="cityname"></param>
    internal void setName(string cityname) {
        cityName = cityname;
        GetComponentInChildren<Text>().text = cityname;
    }
}
