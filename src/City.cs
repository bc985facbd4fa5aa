/*
 * Drives one city panel in the career menu. Start finds the panel's buttons, reads the city name
 * from the Title text, and shows the reset button only if a save exists for the current mode. It
 * then picks between a loaded map background with a start label and a gradient with a download
 * label, and finds the campaign scenario whose name matches. Choosing the city either starts the
 * map, after outdated and locked checks, or downloads it and polls the downloader until it
 * finishes.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using LocalizationEditor;
using Call911.Assets;
using Call911.Managers;
using System.Collections;
using Call911.General;
using Call911.GameLogic;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;


public class City : MonoBehaviour
{
    public string cityName;
    public string cityId;
    /// <summary>
    /// Button fields are looked up by child name in Start, so they are null until Start has run.
    /// </summary>
    Button startButton;

    Button backButton;
    Button unlockButton;
    Button resetButton;

    public Image lockedImage;
    public Sprite background;
    public Scenario scenario;
    public Text description;

    /// <summary>
    /// Path of the small background image under persistent data; its existence is what counts as
    /// the city being downloaded.
    /// </summary>
    string imagePath;

    /// <summary>
    /// Set at the end of Start so that OnEnable only refreshes the panel once the buttons and path
    /// exist.
    /// </summary>
    bool isInitialized;

    void Awake() { }

    /// <summary>
    ///     Adding onclick event listners to City buttons
    /// </summary>
    void Start()
    {
        // The Title text is filled by CityWindow.addCityLevels before this runs, so cityName
        // becomes the scenario's name and the lookup below can match it.
        cityName = transform.FindChild("Title").GetComponent<Text>().text;
        startButton   = transform.FindChild("Start").GetComponent<Button>();
        backButton    = transform.FindChild("Back").GetComponent<Button>();
        unlockButton  = transform.FindChild("Unlock").GetComponent<Button>();
        resetButton   = transform.FindChild("Reset").GetComponent<Button>();

        // Stories and Career keep separate save folders; the same folder choice is used again in
        // reset.
        if (LevelData.careerShort)
        {
            showResetButton("/Stories/");
        }
        else
        {
            showResetButton("/Career/");
        }

        imagePath = Application.persistentDataPath + "/Maps/" + cityId + "BCGsmall.png";

        checkiIfDownloaded();
        
        startButton.onClick.AddListener(chooseCity);
        backButton.onClick.AddListener(closeWindow);
        unlockButton.onClick.AddListener(unlock);
        // Reset only runs from the popup's confirm callback, so a click alone never deletes a
        // save.
        resetButton.onClick.AddListener(() => 
        {
            Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.resetSave"), reset);
        });

        // Matches by name, so the first scenario with an equal cityName is used; if none matches,
        // scenario stays null.
        scenario = PlayerProfileManager.profileInstance.campaign.levelList.Find(item => item.cityName == this.cityName);
        isInitialized = true;
        
	}

    void OnEnable() {
        if(isInitialized) {
            Debug.Log("City: OnEnable ->" + GameOrientation.current);
            // The path is rebuilt on every enable so the panel reflects a map that finished
            // downloading while it was hidden.
            imagePath = Application.persistentDataPath + "/Maps/" + cityId + "BCGsmall.png";
            checkiIfDownloaded();
        }
    }

    /// <summary>
    ///     Check for saved games for this city, and shows reset button active or not
    /// </summary>
    /// <param name="folderName"> Story or career folder </param>
    void showResetButton(string folderName) {
        // The save file is named after cityId, for example persistentDataPath + "/Career/" +
        // cityId + ".xml".
        if(File.Exists(Application.persistentDataPath + folderName + cityId + ".xml")) {
            resetButton.gameObject.SetActive(true);
        }
        else {
            resetButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    ///     Setting background and button intial chararctestics, depending on that is city downloaded or not
    /// </summary>
    public void checkiIfDownloaded() {

        // While any download is running, the panel stays in its download state even if the image
        // file already exists.
        if(!Singleton<MapDownloader>.instance.isRunning && File.Exists(imagePath)) {
            loadImage(imagePath);
            lockedImage.enabled = true;
            startButton.GetComponentInChildren<LELocalize>().localized_string_key = "FreeGame.Button.Start";
            startButton.GetComponentInChildren<Text>().text = LEManager.Get("FreeGame.Button.Start");

        }
        else {
            // The chained assignment puts the same gradient sprite on the child Image and in the
            // background field.
            background = transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Game UI/MenuGradientsBcgrnd");

            lockedImage.enabled = false;
            startButton.GetComponentInChildren<LELocalize>().localized_string_key = "FreeGame.Button.Download";
        }
    }

    public void loadImage(string imagePath) {
        Sprite img = TextureLoader.LoadSpriteFromTexture(imagePath);
        // The loaded sprite is stored both on the Image and in background, as in the fallback
        // branch.
        background = transform.FindChild("Image").GetComponent<Image>().sprite = img;
    }

    /// <summary>
    /// Activates the object as well as enabling the component, since the panel may start with it
    /// inactive; addCityLevels calls this before Start.
    /// </summary>
    public void lockImg() {
        lockedImage.gameObject.SetActive(true);
        lockedImage.enabled = true;
    }

    /// <summary>
    ///       For cheating purposes, do not show in relese version 
    /// </summary>
    void unlock() {
        // Each click flips scenario.locked and updates the lock image to match, then saves the
        // whole profile.
        if (scenario.locked) {
            lockedImage.enabled = false;
            scenario.locked = !scenario.locked;
            Debug.Log(scenario.cityName + " is " + scenario.locked);
        }
        else {
            lockImg();
            scenario.locked = !scenario.locked;
        }

        PlayerProfileManager.profileInstance.Save();
    }
    /// <summary>
    ///       UI helper
    /// </summary>
    void closeWindow () {
        // The window root sits three levels above this panel, and its blur backdrop is a sibling
        // named WindowBackground.
        Transform block = this.transform.parent.parent.parent;
        Transform backgroundBlur = block.parent.transform.FindChild("WindowBackground");
        Camera.main.GetComponent<BlurOptimized>().enabled = false;
        backgroundBlur.gameObject.SetActive(false);
        block.gameObject.SetActive(false);
        // Both the desktop and mobile background objects are reactivated, whichever one is in use.
        Singleton<GUIMenuManager>.instance.backgroundSprites.SetActive(true);
        Singleton<GUIMenuManager>.instance.backgroundEffects.SetActive(true);
        Singleton<GUIMenuManager>.instance.backgroundSpritesMobile.SetActive(true);
        Singleton<GUIMenuManager>.instance.backgroundEffectsMobile.SetActive(true);
    }

    /// <summary>
    ///     create trigger for Gui manger to process choosing city correct data, in Start most cases, starting to open map data
    /// </summary>
    void chooseCity()
    {
        // Without the image the city counts as not downloaded, so the click starts a download
        // instead of a game.
        if (File.Exists(imagePath))
        { 
            if(!Singleton<GUIMenuManager>.instance.isOutatedMap(cityId)) {
                if (!scenario.locked) {
                    // Career mode with the chosen scenario must be set before StartOnMap, which
                    // starts the map by cityId.
                    LevelData.careerMode = true;
                    Preferences.currentScenario = scenario;
                    Singleton<GUIMenuManager>.instance.StartOnMap(cityId);
                }
                else {
                    Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.locked_city_mobile"));
                }
            } else {
                Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.outdatedMap"), 
                delegate {
                    // The update coroutine runs on this component, so it stops if this panel is
                    // destroyed or disabled.
                    StartCoroutine(Singleton<GUIMenuManager>.instance.updateMap(cityId));
                    
                });
            }

        }
        else
        {
            StartCoroutine(downloadAndShowImage());
        }
    }

    /// <summary>
    ///         Trigger to clear deleted(resetted) city file
    /// </summary>
    void reset() {
        if(LevelData.careerShort) {
            File.Delete(Application.persistentDataPath + "/Stories/" + cityId + ".xml");
        } else {
            File.Delete(Application.persistentDataPath + "/Career/" + cityId + ".xml");
        }

        Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.saveDeleted"));
        // Hidden straight away, since the save file this button depends on has just been deleted.
        resetButton.gameObject.SetActive(false);
    }

    /// <summary>
    ///     Trigger download maps, when complete check if downloaded
    /// </summary>
    /// <returns></returns>
	public IEnumerator downloadAndShowImage()
    {

        Singleton<MapDownloader>.instance.downloadCity(cityId, cityName);
        // Yields once per frame until the downloader's isRunning clears, then refreshes the panel
        // from whatever file now exists.
        while (Singleton<MapDownloader>.instance.isRunning)
            yield return null;
        checkiIfDownloaded();
    }
}
