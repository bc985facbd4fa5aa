using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Call911.View.Utils;
using Call911.General;
using Call911.GameLogic;
using System.Collections;
using Call911.Assets;
using UnityEngine.UI;
using Call911.Utils;
using LocalizationEditor;

namespace Call911.Managers
{

  public class GUIMenuManager : Singleton<GUIMenuManager>
  {
    //UI prefab references:
    [SerializeField]
    public Transform citiesList;
    public Button careerButton;
    public Button freeGameButton;
    public Button continueButton;
    // mobile buttons
    public Button careerButtonMobile;
    public Button freeGameButtonMobile;
    public Button continueButtonMobile;

    public Button creditsButton;
    public Button creditsButtonMobile;

    public Button extensionsButton;
    public Button extensionsButtonMobile;

    // windows
    public GameObject careerWindow;
    public GameObject careerWindowMobile;
    public GameObject freeGameWindow;
    public GameObject freeGameMobileWindow;
    public GameObject backgroundWindow;
    public GameObject creditsWindow;
    public GameObject creditsWindowMobile;
    public GameObject careerModeWindow;
    public GameObject careerModeMobileWindow;
    public GameObject extensionsWindow;

    // reference to continue button
    public Text continueButtonText;
    public Text continueButtonTextMobile;

    // reference to city window
    public CityWindow cityWindow;

    // device mode city window
    public CityWindow cityWindowMobile;

    // options window
    public OptionsWindow options;

    // device mode options window
    public OptionsWindow optionsMobile;

    // credits container
    public ScrollRect creditsContainer;

    // background sprites
    public GameObject backgroundSprites;

    // background sprites - mobile
    public GameObject backgroundSpritesMobile;

    // background effects
    public GameObject backgroundEffects;

    // background effect - mobile
    public GameObject backgroundEffectsMobile;

    // control flag
    /// <summary>
    /// Static, so it outlives this component and scene reloads; once cleared, the city lookup is
    /// skipped until the process restarts.
    /// </summary>
    private static bool checkip = true;

    protected override void InitializeSingleton() {
      // start location service
      Debug.Log("GUIMenuManager InitializeSingleton");
      // Started this early so the service has time to warm up before getLocalizedCity polls its
      // status.
      Input.location.Start();
    }


    // run this method to check for new maps
    public void checkIsFirstRun() {

      // check for new maps only when on the menu screen
      // and with internet connection
      if (checkip && Application.internetReachability != NetworkReachability.NotReachable) {
        // request path from internet server
        StartCoroutine (getLocalizedCity ());
      }
    }

    /// <summary>
    /// Finds the player's city from the device location, falling back to the IP service, and offers
    /// its map only when no local file for it exists.
    /// </summary>
    IEnumerator getLocalizedCity () {

      // wait for tip to close
      while (TipManager.instance.tip.activeSelf || TipManager.instance.tipMobile.activeSelf) {
        // The popup must not open over a tip, so this waits for both tip variants to close.
        yield return null;
      }

      // wait for asset loading
      if (!AssetBundleManager.instance.isLoaded) {
        // Gives up instead of waiting. The lookup does not run again from this call when assets
        // are not ready yet.
        yield break;
      }

      // This IP URL is the default. It is replaced below only when location data is actually
      // available.
      string ipUrl = MapDownloader.serviceAddr + "/ip2";

      // check whether location service is available
      if (Input.location != null && Input.location.isEnabledByUser) {

        float deltaTime = 0;
        // wait for initialization
        while (Input.location.status != LocationServiceStatus.Running && deltaTime < 3) {
          yield return null;
          deltaTime += Time.deltaTime;
        }

        // when the service is running get current location
        if (Input.location.status == LocationServiceStatus.Running) {
          // Coordinates are appended through float-to-string conversion, so their text form
          // follows the current culture.
          ipUrl = "http://maps.example:8080/MapServer5.3/locate?lat="+Input.location.lastData.latitude+"&lon="+Input.location.lastData.longitude;
          Debug.Log("Mobile device location: latitude=" + Input.location.lastData.latitude + "; longitude=" + Input.location.lastData.longitude
            + " <-> Location status: " + Input.location.status);
        }

      } else {
        // This is reached only when the service is missing or disabled by the user, not when it
        // timed out.
        Debug.Log("Mobile device location unreachable, error: ->" + Input.location + " ->" + Input.location.isEnabledByUser + " ->" + Input.location.status);
      }
      // always stop the location service
      Input.location.Stop();
      
      // send the request
      Debug.Log("checking ip service... " + ipUrl);
      float start = Time.realtimeSinceStartup;
      // The location service is stopped before this request, on both the location path and the IP
      // path.
      WWW www = new WWW(ipUrl);

      while (!www.isDone) {
        // abort after 3s
        if (Time.realtimeSinceStartup - start > 3) {
          Debug.LogWarning("ip check timeout: " + www.error);
          www.Dispose();
          yield break;
        }
        yield return null;
      }
      Debug.Log("checking ip service done");

      // no errors, decode the data:
      if (String.IsNullOrEmpty(www.error)) {
        try {
          
          // try to get city/existing maps info from service response
          StringReader txt = new StringReader (www.text);
          // Any parse or conversion failure, such as a non-numeric population, throws and is
          // swallowed by the catch below. No popup appears in that case.
          CityHeaderData cityInfo = getCityInfo (txt, "popup.message.determinedCity");

          // log city for analytics
          GoogleAnalyticsV3.getInstance().LogEvent("MENU", "IPCITY", cityInfo.name, 0);

          // work only for non-existing maps
          if (cityInfo.id != null && cityInfo.name != null && !File.Exists (Application.persistentDataPath + "/Maps/" + cityInfo.id + ".xml")) {

            // display dialog window
            PopUpManager.instance.displayPopUp(
              LEManager.Get("popup.message.determinedCity").Replace ("{1}", cityInfo.name),
              delegate
              {
                downloadLocalizedCity (cityInfo.id, cityInfo.name);
              },
              dontCheckIp);
          }
        }
        catch (Exception) {
          // ignore
        }

      } else {
        Debug.LogWarning ("server error? : " + www.error);
      }
      www.Dispose();
    }

    /// <summary>
    /// The menu is reset and the free game window forced before the download starts, so the new map
    /// appears in the visible list.
    /// </summary>
    private void downloadLocalizedCity(string id, string name) {
      // back to base menu
      MobileMenuManager.instance.back ();

      // force the free game screen
      showFreeGameWindow ();

      // start the download
      MapDownloader.instance.downloadCity (id, name);
    }

    private void dontCheckIp() {
      // dont check for IP again
      checkip = false;
    }

    /*
     * Get city name from first node on an XML file
     * 
     * path: the path OF THE FILE
     * attribute: the attribute NAME. Values are stored in 'v' of the object k=''
     *            this feature is implemented only for 'name' (for now)
     * 
     * returns the value (v) of the attribute (k) inside the first object
     * 
     */
    public string getFromFirstNode (string path, string attribute) {
      XmlReader reader = readXML (path);
      string att;
      try {
        // Only the first "node" element is read. If none exists the reader is at end and
        // GetAttribute returns null.
        reader.ReadToFollowing ("node");

        att = reader.GetAttribute (attribute);
      } finally {
        reader.Close();
      }

      return att;
    }



    // Use this for initialization
    void Start()
    {
      //INITIALIZE
      careerButton.onClick.AddListener(showCareerDecision);
      careerButtonMobile.onClick.AddListener(showCareerDecision);

      freeGameButton.onClick.AddListener(showFreeGameWindow);
      freeGameButtonMobile.onClick.AddListener(showFreeGameWindow);

      creditsButton.onClick.AddListener(showCredits);
      creditsButtonMobile.onClick.AddListener(showCredits);

      extensionsButton.onClick.AddListener(showExtensionsWindow);
      extensionsButtonMobile.onClick.AddListener(showExtensionsWindow);

      string careerPath = Application.persistentDataPath + "/Career";
      string freeGamesPath = Application.persistentDataPath + "/FreeGames";


      //analytics
      GoogleAnalyticsV3.getInstance ().StartSession ();
      GoogleAnalyticsV3.getInstance ().LogEvent ("MENU", "STARTED", PreferencesEdit.instance.gameVersion, 0);
      // load maps from any service
      if (UnityEngine.Random.value > 0.5) {
        MapDownloader.instance.switchServer (); // SWITCH
      }
      GoogleAnalyticsV3.getInstance ().LogEvent ("MAPSERV", MapDownloader.serviceAddr, string.Empty, 0);



      // Builds the city list from whatever map files exist before the save folders are checked.
      GetCities();

      // make sure the save directories exist
      if (!Directory.Exists(careerPath)) {
        Directory.CreateDirectory(careerPath);
      }
      if (!Directory.Exists(freeGamesPath)) {
        Directory.CreateDirectory(freeGamesPath);
      }
      if (!Directory.Exists(Application.persistentDataPath + "/Screenshots")) {
        Directory.CreateDirectory(Application.persistentDataPath + "/Screenshots");
      }
      if (!Directory.Exists(Application.persistentDataPath + "/Stories")) {
        Directory.CreateDirectory(Application.persistentDataPath + "/Stories");
      }

      //if there is no save, buttons will start tutorial
      if (Directory.GetFiles(careerPath, "*.xml").Count() == 0 &&
        Directory.GetFiles(freeGamesPath, "*.xml").Count() == 0 &&
        Directory.GetFiles(Application.persistentDataPath + "/Stories", "*.xml").Count() == 0 ||
        Preferences.showTutorial
      )
      {
        addListenerAndTitle(Preferences.cityID, "Menu.button.startTutorial");
        LevelData.careerMode = true;

        // disable the button if the player hasnt decided to play on career, to hide uncomplete game
        if (!Preferences.showTutorial) {
          continueButton.interactable = false;
          continueButtonMobile.interactable = false;
        }


      }
      //if there is my save, change name on continue button
      else
      {
        // This restores the mode from the last session, so continue resumes either career or free
        // play.
        LevelData.careerMode = Preferences. isCareerMode;
        addListenerAndTitle(Preferences.lastCityID, "Menu.button.continue");

      }

      // check whether a new scenario map was unlocked
      if (ScenarioManager.canShowUnlockedCity) {
        
        // display window
        StartCoroutine(showUnlockedCity());
      }

      // check for tips
      if (TipManager.lastTipId != 0) {
        // A non-zero id means a tip is pending from the previous scene.
        TipManager.instance.changeTipState ();
      }

      // load content
      ExternalAssetsManager.instance.load();

      // check whether to check maps or not :p
      checkIsFirstRun ();
    }

    void showCareerDecision() {

      if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE) {
        changeStateWindow (careerModeWindow);
      } else {
        changeStateWindow (careerModeMobileWindow);
      }

    }



    // This is control of menu screens
    void showFreeGameWindow() {
      showBluredBackground();
      if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE) {
        freeGameWindow.SetActive (true);
      } else {
        freeGameMobileWindow.SetActive (true);
      }

      // reset the city image - fix for possible bug of not resetting the city image
      CityImage.instance.text.text = LEManager.Get("menu.singlegame.selectCity");
      CityImage.instance.dest.sprite = Resources.Load<Sprite> ("Game UI/MenuGradientsBcgrnd");
    }

    /// <summary>
    /// Both city windows are reset whatever the orientation, so switching orientation shows a
    /// consistent page.
    /// </summary>
    internal void showCareerWindow() {
      showBluredBackground();
      if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE) {
        careerWindow.SetActive (true);
      } else if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT) {
        careerWindowMobile.SetActive (true);
      }

      //this is for scrollControl - reset buttons and fill image on selected button
      cityWindow.startCampaign ();
      cityWindowMobile.startCampaign ();
      setCityDescription ();
    }

    internal void showExtensionsWindow () {

      // There are three states. If purchasing is ready the store opens. If it is idle,
      // initialization is started. If it is still initializing, an error popup is shown.
      if (InAppPurchaseComponent.instance.IsInitialized ()) {
        changeStateWindow (extensionsWindow);
      } else if (!InAppPurchaseComponent.instance.isOnInitializationProcess) {
        StartCoroutine (initializePurchasing ());
      } else {
        PopUpManager.instance.displayPopUp (LEManager.Get ("popup.service.internet_error"), null);
      }
    }

    IEnumerator initializePurchasing () {
      InAppPurchaseComponent.instance.InitializePurchasing();

      float time = 0;
      // Waits up to about 3 seconds of frame time. A slower initialization is reported as an
      // internet error.
      while (InAppPurchaseComponent.instance.isOnInitializationProcess && time < 3) {
        time += Time.deltaTime;
        yield return null;
      }

      if (InAppPurchaseComponent.instance.IsInitialized ()) {
        changeStateWindow (extensionsWindow);
      } else {
        PopUpManager.instance.displayPopUp (LEManager.Get ("popup.service.internet_error"), null);
      }
    }

    public void setCareerMode(bool value) {

      LevelData.careerShort = value;
      // Stored as 1 or 0. checkMode reads it back with a default of 1, so short career is assumed
      // until the player chooses otherwise.
      PlayerPrefs.SetInt ("careerShort", value ? 1 : 0);

      // close window
      careerModeWindow.SetActive(false);
      careerModeMobileWindow.SetActive(false);

      // open campaign window
      showCareerWindow ();
    }

    /// <summary>
    /// Rebuilds every description from scratch, because the suffix depends on careerShort, which
    /// can change between openings.
    /// </summary>
    void setCityDescription () {

      // iterate through cities and set description

      // LANDSCAPE
      foreach (Transform c in cityWindow.screensContainer) {
        City city = c.GetComponent<City>();
        city.description.text = LEManager.Get("career.citydesc." + city.cityId);

        if (LevelData.careerShort) {
          city.description.text += "\n\n" + LEManager.Get("career.citydesc.short");
        } else {
          city.description.text += "\n\n" + LEManager.Get("career.citydesc.reputation." + city.cityId);
        }
      }

      // PORTRAIT
      foreach (Transform c in cityWindowMobile.screensContainer) {
        City city = c.GetComponent<City>();
        city.description.text = LEManager.Get("career.citydesc." + city.cityId);

        if (LevelData.careerShort) {
          city.description.text += "\n\n" + LEManager.Get("career.citydesc.short");
        } else {
          city.description.text += "\n\n" + LEManager.Get("career.citydesc.reputation." + city.cityId);
        }
      }
    }

    /*
     * This will parse the XML and scan for the first 'name' tag, and the firt 'country' tags
     */
    internal CityHeaderData getCityInfo (TextReader streamReader, string key) {

      CityHeaderData city = new CityHeaderData();
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = true;
      XmlReader reader = XmlReader.Create(streamReader, settings);

      string name = null, alternativeName = null;
      // Only the language part of the locale is used. For example, "pl-PL" becomes "pl".
      string currentLocale = LEManager.CurrentLocSet.Substring(0, 2);

      // read until invalid or first empty node
      while (reader.Read()) {

        // tag nodes
        if (reader.Name == "tag") {
          // Each "tag" is expected to carry k. A tag without it gives null here and throws on
          // StartsWith.
          string k = reader.GetAttribute ("k");
          // replace the strings nested by name
          if (k.StartsWith("name")) {

            // special case for englih locale - overwrite name:locale where its startswith name
            if (currentLocale == "en") {
              if (k == ("name:" + currentLocale)) {
                name = reader.GetAttribute ("v");
              } else if (k == "name" && name == null) {
                name = reader.GetAttribute ("v");
              }
            } else {
              // for other locales - get name if name:locale is the current locale
              if (k == ("name:" + currentLocale)) {
                name = reader.GetAttribute ("v");
                // if there's no name:loca locale value obtain name:en
              } else if (k == "name:en" && name == null) {
                alternativeName = reader.GetAttribute ("v");
              } else if (k == "name" && name == null && alternativeName == null) {
                alternativeName = reader.GetAttribute ("v");
              }
            }


          } else if (k == "country") {
            city.country = reader.GetAttribute ("v");
          } else if (k == "population") {
            // Population is parsed as Int32. A value that is not an integer throws and aborts the
            // whole lookup.
            city.population = Convert.ToInt32 (reader.GetAttribute ("v"));
          }
        } else if (reader.Name == "city" && reader.NodeType != XmlNodeType.EndElement) {
          // The id comes from the first "node" under "city", not from the city element itself.
          reader.ReadToDescendant ("node");
          city.id = reader.GetAttribute ("id");
        }
      }
      reader.Close();

      // The fallback is applied only after the whole document is read, so a later "name:xx" still
      // wins.
      if (name == null && alternativeName != null) {
        name = alternativeName;
      }

      // Example: name "X", country "Y" and population 5000 give "X, Y, " followed by the
      // population text with {1} set to 5000. A population of 0 leaves that part out.
      string info = name;

      if (city.country != null) {
        info += ", " + city.country;
      }

      if (city.population != 0) {
        info += ", " + LEManager.Get("popup.message.population").Replace("{1}", city.population.ToString());
      }

      city.message = LEManager.Get(key).Replace ("{1}", info);
      city.name = name;

      return city;
    }

    /// <summary>
    /// Hides both landscape and portrait decorations, whichever orientation is active.
    /// </summary>
    private void showBluredBackground() {
      backgroundWindow.SetActive(true);
      backgroundSprites.SetActive(false);
      backgroundEffects.SetActive(false);

      backgroundSpritesMobile.SetActive(false);
      backgroundEffectsMobile.SetActive(false);
    }

    public void GetCities()
    {
      GetCitiesFrom(Application.persistentDataPath + "/Maps/");
    }

    public static XmlReader readXML(string xmlPath)
    {
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = true;
      return XmlReader.Create(xmlPath, settings);
    }

    private void GetCitiesFrom(string path)
    {
      // File.Exists is false for a directory path, so CreateDirectory is always called. It has no
      // effect when the folder already exists.
      if (!File.Exists(path))
      {
        Directory.CreateDirectory(path);
      }
      string[] filePaths = Directory.GetFiles(path, "*.xml");

      // build a list of cities
      var list = new System.Collections.Generic.List<CityHeaderData> ();
      foreach (string filePath in filePaths) {
        // The file name without ".xml" is used as the city id everywhere else, for example in
        // checkMode and deleteMapFiles.
        string cityId = Path.GetFileNameWithoutExtension (filePath);
        var city = new CityHeaderData ();
        city.id = cityId;

        // add localized name
        city.name = GameContent.instance.getLocalizedName (cityId);
        list.Add(city);
      }

      // sort the cities by their localized name
      list = list.OrderBy(x => x.name).ToList();

      // build the city tags list
      foreach (CityHeaderData city in list){
        addCityButton(city.name, city.id);
      }
    }

    public void GetLanguages()
    {
      addLangButtons("en-US");
      addLangButtons("pl-PL");
    }

    internal IEnumerator preloadAll() {
      string path = Application.persistentDataPath;
      DirectoryInfo info = new DirectoryInfo(path + "/Maps/");
      FileInfo[] fileInfo = info.GetFiles("*.xml");
      foreach (FileInfo file in fileInfo)
      {
        // This strips the 4-character ".xml" extension to get the id.
        string cityname = file.Name.Substring(0, file.Name.Length - 4);
        Debug.Log("resizing " + cityname);
        TextureLoader.resizeAndSave(cityname);
        // One map per frame, so resizing many maps does not freeze a single frame.
        yield return null;
      }
    }

    public void addCityButton(string cityname, string cityId)
    {

      //CityButon controls names, id and instantiations of city objects
      GameObject go = PrefabsDatabase.instance.Spawn("CityTag");
      CityButton cityButton = go.GetComponent<CityButton>();
      cityButton.setName(cityname);
      cityButton.cityId = cityId;
      // Passing false keeps the prefab's local layout instead of preserving its world transform
      // under the list.
      go.transform.SetParent(citiesList, false);
    }

    public void StartOnMap(string CityID)
    {
      Preferences.cityID = CityID;
      Debug.Log("Starting on:" + CityID);

      StartCoroutine(TipManager.instance.levelLoadCoroutine());
    }

    public void setDifficulty(int level)
    {
      Preferences.difficulty = level;
      PlayerPrefs.SetInt("difficulty", level);

      // set active color
      setDifficultyButton(level, options);
      setDifficultyButton(level, optionsMobile);


    }

    public void setScaleMode(ScaleHelper.SCALE scaleMode)
    {
      PreferencesEdit.instance.scaleMode = scaleMode;
      PlayerPrefs.SetInt("objectsScale", (int)scaleMode);
      setScaleModeButton(scaleMode,options);
      setScaleModeButton(scaleMode, optionsMobile);
    }

    // set the active color for active scale button
    public void setScaleModeButton(ScaleHelper.SCALE scaleMode, OptionsWindow window) {
      foreach (ScaleUserControl scaleButton in window.scaleButtons) {
        // active color
        if (scaleMode == scaleButton.scaleMode) {
          // Active and default colors are shared with setDifficultyButton. Change them in both
          // places.
          setButtonColor(scaleButton.button, new Color(0.29f, 0.067f, 0.086f));
        }
        // default color
        else {
          setButtonColor(scaleButton.button, new Color(0.063f, 0.075f, 0.141f));
        }
      }
    }


    // set button color
    public static void setButtonColor(Button button, Color color) {

      // set the same color as default - no animations
      ColorBlock cb = button.colors;
      // ColorBlock is a struct, so the modified copy must be assigned back for the change to
      // apply.
      cb.normalColor = color;
      button.colors = cb;
    }

    // set the active color for active difficulty button
    public void setDifficultyButton (int buttonNumber, OptionsWindow window) {
      for (int i = 0; i < window.difficultyButtons.Length; i++) {
        // active color
        if (buttonNumber == i + 1) {
          setButtonColor (window.difficultyButtons [i], new Color(0.29f, 0.067f, 0.086f));
        }
          // default color
        else {
          setButtonColor (window.difficultyButtons [i], new Color(0.063f, 0.075f, 0.141f));
        }
      }
    }

    public void changeStateWindow(GameObject window)
    {
      bool isOn = window.activeSelf;

      // This toggles the window: opening shows the blur and hides the decorations, and closing
      // does the reverse.
      window.SetActive(!isOn);
      backgroundWindow.SetActive(!isOn);
      backgroundSprites.SetActive(isOn);
      backgroundEffects.SetActive(isOn);

      // cover landscape and portrait
      backgroundSpritesMobile.SetActive(isOn);
      backgroundEffectsMobile.SetActive(isOn);
    }

    //adding new language button
    public void addLangButtons(string lang)
    {
      // Resolved relative to this object's transform. Renaming any segment of this path makes Find
      // return null.
      Transform langButtonContainer = transform.Find("CanvasOverlay/OptionsWindow/LanguagePanel/LanguageList");
      GameObject language = PrefabsDatabase.instance.Spawn("LanguageButton");
      // SetParent without false keeps world position, so scale and position are reset afterwards.
      language.transform.SetParent(langButtonContainer);
      language.GetComponentInChildren<Text>().text = lang;
      language.GetComponent<Button>().onClick.AddListener(delegate {
        PlayerPrefs.SetString("language", lang);
        LEManager.CurrentLocSet = lang;
      });
      language.transform.localScale = Vector3.one;
      language.transform.position = Vector3.zero;
      language.transform.localPosition = Vector3.zero;
    }

    public void addListenerAndTitle (string cityId, string key) {

      // onClick
      // landscape

      continueButtonText.GetComponent<LELocalize>().localized_string_key = key;
      continueButtonText.text = LEManager.Get(key);

      // Clearing first keeps repeated calls from stacking listeners and starting a map more than
      // once.
      continueButton.onClick.RemoveAllListeners();
      continueButton.onClick.AddListener(delegate {
        checkMode (cityId);
      });

      // portrait
      continueButtonTextMobile.GetComponent<LELocalize>().localized_string_key = key;
      continueButtonTextMobile.text = LEManager.Get(key);

      continueButtonMobile.onClick.RemoveAllListeners();
      continueButtonMobile.onClick.AddListener(delegate {
        checkMode (cityId);
      });

    }

    private void checkMode(string cityId) {

      // set current scenario
      if (LevelData.careerMode) {
        // Find returns null when the profile has no scenario for this city. That null becomes the
        // current scenario.
        Scenario item = PlayerProfileManager.profileInstance.campaign.levelList.Find(delegate (Scenario p) {
          return p.cityId == cityId;
        });

        Preferences.currentScenario = item;
        LevelData.careerShort = PlayerPrefs.GetInt("careerShort", 1) > 0;
      }

      // A missing map shows a popup instead of starting. An existing map is started only when its
      // version matches the server.
      if (File.Exists(Application.persistentDataPath+"/Maps/"+cityId+".xml")) {

        // check whether map is outdated
        if (!isOutatedMap (cityId)) {
          StartOnMap (cityId);
        }
        else {
          PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.outdatedMap"), () => StartCoroutine(updateMap (cityId)), null);
        }
      }
      else {
        PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.no_map"), null);
      }
    }

    // this show the window with new scenario unlocked
    public IEnumerator showUnlockedCity() {

      // get the new scenario
      int cityIndex = PlayerProfileManager.profileInstance.campaign.levelList.FindIndex(x => x.cityId == Preferences.lastCityID) + 1;
      Scenario scenario = PlayerProfileManager.profileInstance.campaign.levelList[cityIndex];

      // download scenario map maybe? if its not there...
      if (!File.Exists(Application.persistentDataPath+"/Maps/"+scenario.cityId+".xml")) {

        // start downloading
        Call911.General.Singleton<MapDownloader>.instance.downloadCity (scenario.cityId, scenario.cityName);

        // wait for download end
        while (Call911.General.Singleton<MapDownloader>.instance.isRunning) {
          yield return null;
        }
      }

      // show campaign window
      showCareerWindow();

      // set page on the city
      cityWindow.SetPage(cityIndex);
      cityWindowMobile.SetPage(cityIndex);

      // set false - this for sure and for external calls of this method
      ScenarioManager.canShowUnlockedCity = false;
    }

    private void showCredits () {

      if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE) {
        changeStateWindow(creditsWindow);
      } else {
        changeStateWindow (creditsWindowMobile);
      }
      // Resetting to 1 starts the scroll from the top every time the credits open.
      creditsContainer.verticalNormalizedPosition = 1;

      // and start the autoscroll
      StartCoroutine (autoScroll());
    }
      
    public IEnumerator autoScroll () {
      while (creditsContainer.verticalNormalizedPosition >= 0) {
        creditsContainer.verticalNormalizedPosition = Mathf.MoveTowards (creditsContainer.verticalNormalizedPosition,
          0, Time.deltaTime * 0.05f);
        
        // do not forget to stop when it ends
        if (creditsContainer.verticalNormalizedPosition == 0){
          // Only the scroll stops; other coroutines on this component go on.
          yield break;
        }
        
        yield return null;
      }
    }

    public bool isOutatedMap (string cityId) {

      // A missing version attribute reads as null, which never equals the server version, so the
      // map counts as outdated.
      if (getFromFirstNode(Application.persistentDataPath + "/Maps/" + cityId + ".xml", "version") != MapDownloader.serviceVer) {
        return true;
      }

      return false;
    }

    public IEnumerator updateMap (string cityId) {

      string cityName = Call911.General.Singleton<GameContent>.instance.getLocalizedName(cityId);

      // DELETE
      deleteMapFiles (cityId);

      // DOWNLOAD
      StartCoroutine(Call911.General.Singleton<MapDownloader>.instance.GetCity (cityId, cityName));

      // WAIT
      while (System.IO.Directory.GetFiles(Application.persistentDataPath+"/Maps/", cityId + "*").Count(f => !isOtherCityFile(f, cityId)) != 4)
        yield return null;
    }

    // removes: _startpoints, _buildings, _road, .xml respectively
    // ignore FreeGames/.xml
    public void deleteMapFiles(string cityId) {
      string[] files = System.IO.Directory.GetFiles (Application.persistentDataPath+"/Maps/", cityId+"*");

      foreach (string f in files) {
        if (!isOtherCityFile(f, cityId))
          System.IO.File.Delete (f);
      }
      
      // File.Delete does not throw when the file is absent, so cities without a free game save are
      // fine here.
      System.IO.File.Delete (Application.persistentDataPath + "/FreeGames/" + cityId + ".xml");
    }

    // a file of another city whose id starts with this one: its name goes on with a digit
    private static bool isOtherCityFile(string path, string cityId) {
      return char.IsDigit(System.IO.Path.GetFileName(path).Substring(cityId.Length).FirstOrDefault());
    }
  }

}
