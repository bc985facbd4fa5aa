/*
 * Downloads city map data and preview images into persistent storage, resolving typed city names
 * through a translator service. checkTranslator fetches the lookup reply from the CDN cache, the
 * storage cache or the live service, and hands it to parseXML. parseXML shows an error popup, a
 * suggestion list or a city list, or passes a single match to checkMaps. checkMaps reuses a stored
 * map or calls downloadCity, which starts GetCity. GetCity fetches the XML, runs three GetMap
 * coroutines whose postfixes gather in finishedCoroutines, then moves the files into Maps. The
 * shared isRunning flag lets batch coroutines run one download at a time, and quietDownloading
 * suppresses the loader and popups in GetCity and GetMap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Net;
using Call911.GameLogic;
using Call911.Managers;
using Call911.General;
using System.Xml;
using Call911.Assets;
using UnityEngine.UI;
using LocalizationEditor;


public class MapDownloader : Singleton<MapDownloader>{

    /// <summary>
    /// Set by GetCity and cleared by turnOffLoader, abortDownload or GetCity's end; batch loops poll
    /// it to run one download at a time.
    /// </summary>
    public bool isRunning = false;
    /// <summary>
    /// Set while downloadContent fetches campaign maps, which keeps turnOffLoader from re-showing
    /// the tip buttons between maps. It is cleared at the end of downloadContent, or when
    /// abortDownload returns to a career window.
    /// </summary>
    public bool downloadingCampaign = false;
    /// <summary>
    /// When true, GetCity and GetMap skip the popup, loader and progress text, and a failed or
    /// empty download only clears isRunning instead of calling turnOffLoader.
    /// </summary>
    internal bool quietDownloading = false;
    /// <summary>
    /// Version segment placed after the storage or CDN base in every cached map, image and
    /// translator URL.
    /// </summary>
    static public string serviceVer = "3.4";
    /// <summary>
    /// Service base for translator lookups and the map endpoint; it is static, so a switch made by
    /// switchServer holds for every instance.
    /// </summary>
    static public string serviceAddr = "http://maps.mapservice.example:8080";
    /// <summary>
    /// Static initializers run in textual order, so this and the backup copy both start equal to
    /// serviceAddr; switchServer compares against them.
    /// </summary>
    static public string serviceAddrDef = serviceAddr;
    static public string serviceAddrBack = serviceAddr;
    /// <summary>
    /// Current storage base; switchServer sets it to the default or backup value below.
    /// </summary>
    private string storageAddr = "http://maps.mapstorage.example/911maps/";
    private string storageAddrDef = "http://maps.mapstorage.example/911maps/";
    private string storageAddrBack = "http://maps2.mapstorage.example/911maps/";
    /// <summary>
    /// CDN base tried first for maps, images and translator data, before the storage address;
    /// nothing reassigns it.
    /// </summary>
    private string storageCDNAddr = "http://cdn.mapstorage.example/911maps/";
    /// <summary>
    /// Set by GetCity to the temporary Maps folder, where the XML and images are written before
    /// being moved.
    /// </summary>
    private string tempPath;

    /// <summary>
    /// Entries gathered by parseXML for the current lookup; parseXML clears the list when it ends.
    /// </summary>
    public List<CityHeaderData> citiesXML = new List<CityHeaderData>();

    /// <summary>
    /// Each GetMap adds its postfix after writing its file; GetCity waits until three are present
    /// and then clears the list.
    /// </summary>
    public List<string> finishedCoroutines = new List<string>();

    /// <summary>
    /// Downloads a fixed list of cities by name, one after another.
    /// </summary>
    public IEnumerator downloadContentPL()
    {
        List<string> listOfCitys = new List<string>{
            //Poland cities
            "Warsaw",
             "Krakow", "Łódź", "Wrocław", "Poznań", "Gdańsk", "Szczecin", "Bydgoszcz", "Lublin", "Katowice", "Białystok", "Gdynia", "Częstochowa", "Radom", "Sosnowiec", "Toruń", "Kielce", "Rzeszów", "Gliwice", "Zabrze", "Olsztyn", "Bielsko-Biała", "Bytom", "Ruda Śląska", "Rybnik", 
            "Zielona Góra", "Tychy", "Gorzów Wielkopolski", "Dąbrowa Górnicza", "Elbląg", "Płock", "Opole"
        };
        foreach(string city in listOfCitys)
        {
            // ID "0" makes downloadCity resolve the name first. GetCity sets isRunning before its
            // first yield, so the wait below holds until that city ends. If no download starts,
            // isRunning stays false and the loop moves on.
            downloadCity("0", city);
            while (isRunning) yield return null;
        }
    }
    void Start() {
    }
    /// <summary>
    /// Downloads the map of each campaign scenario whose XML is not yet in persistent Maps, one at
    /// a time, then calls onEnd if one was given.
    /// </summary>
    public IEnumerator downloadContent(Action onEnd)
    {
        // An empty city preference gets a fixed default ID before the campaign maps are checked.
        if (Preferences.cityID == string.Empty)
        {
            Preferences.cityID = "61785451";
        }
        foreach (Scenario myScenario in PlayerProfileManager.profileInstance.campaign.levelList)
        {
            if (!File.Exists(Application.persistentDataPath + "/Maps/" + myScenario.cityId + ".xml"))
            {
                // Marks a campaign batch so turnOffLoader does not show the tip buttons after each
                // map.
                downloadingCampaign = true;
                downloadCity(myScenario.cityId, myScenario.cityName);
                //downloading
                while (isRunning) yield return null;
            }
        }
        // The flag is reset and the tip buttons shown once only if some map was fetched; when all
        // maps already existed, only onEnd runs.
        if (downloadingCampaign)
        {
            downloadingCampaign = false;

            Singleton<TipManager>.instance.setButtonsVisible(true);
        }
        if (onEnd != null)
        {
            onEnd.Invoke();
        }
    }

    /// <summary>
    /// Sends a synchronous HEAD request and returns whether a response arrived within timeOut
    /// milliseconds. Any exception, including a timeout or an HTTP error status, gives false. The
    /// caller waits for the whole request.
    /// </summary>
    public bool fileAtUrlExists(String url, int timeOut){
        bool result = true;
        float tdebug = Time.realtimeSinceStartup;
        // Metoda do sprawdzania urli (z timeoutem)
        WebRequest request = WebRequest.Create(url);
        request.Timeout = timeOut;
        request.Method = "HEAD";
        try {
            request.GetResponse().Close();
            }
        catch (Exception e){
            result = false;
            Debug.Log("url " + url + " err: " + e);
        }
        Debug.LogWarning("checking url " + url + " result: " + result + "\nexec time : " + (Time.realtimeSinceStartup - tdebug) + "s");
        return result;
    }

    /// <summary>
    /// Opens a synchronous GET and wraps the response stream in a reader; parseXML later closes it
    /// through CloseInput.
    /// </summary>
    public StreamReader returnStreamReader(string url)
    {
        WebRequest request = WebRequest.Create(url);
        WebResponse response = request.GetResponse();
        Stream stream = response.GetResponseStream();
        StreamReader reader = new StreamReader(stream);
        return reader;
    }

    /// <summary>
    /// Resolves a typed city name to map IDs. It tries the CDN cache, then the storage cache, then
    /// the live translator service, and passes whichever answers to parseXML. The loader stays open
    /// until parseXML or an error path closes it.
    /// </summary>
    public IEnumerator checkTranslator(string citynameDisplay)
    {
        // Cache file names and the service query use the lower-case name; the original spelling
        // goes to parseXML for display.
        string cityname = citynameDisplay.ToLower();
        displayLoader(LEManager.Get("popup.loader.please_wait"));
        string translatorCacheCDN = storageCDNAddr + serviceVer + "/translatorData/" + cityname + ".xml";
        string translatorCache = storageAddr + serviceVer + "/translatorData/" + cityname + ".xml";
        string translatorUrl = serviceAddr + "/translator?cityname=" + cityname;
        // Any locale other than en-US adds its two-letter prefix. For example, "de-DE" gives "de":
        // the cache paths get "/translatorData/de/" and the query gets "&lang=de".
        if (LEManager.CurrentLocSet != "en-US")
        {
            string currentLocSet = LEManager.CurrentLocSet.Substring(0, 2);
            translatorCacheCDN = translatorCacheCDN.Replace("/translatorData/", "/translatorData/" + currentLocSet + "/");
            translatorCache = translatorCache.Replace("/translatorData/", "/translatorData/" + currentLocSet + "/");
            translatorUrl = translatorUrl + "&lang=" + currentLocSet;
        }
        // This runs after the language step, so with both options set the path becomes
        // "/translatorDataTowns/de/".
        if (Preferences.searchTowns)
        {
            translatorCacheCDN = translatorCacheCDN.Replace("/translatorData/", "/translatorDataTowns/");
            translatorCache = translatorCache.Replace("/translatorData/", "/translatorDataTowns/");
            translatorUrl = translatorUrl + "&towns=yes";
        }
        // The CDN gets 2 seconds and the storage cache 5 seconds to answer before the lookup falls
        // back to the service.
        if (fileAtUrlExists(translatorCacheCDN, 2000))
        {
            StreamReader streamReader = returnStreamReader(translatorCacheCDN);
            StartCoroutine(parseXML(streamReader, citynameDisplay, translatorCacheCDN));
        }
        else if (fileAtUrlExists(translatorCache, 5000))
        {
            StreamReader streamReader = returnStreamReader(translatorCache);
            StartCoroutine(parseXML(streamReader, citynameDisplay, translatorCache));
        }
        else
        {
            // Only spaces are escaped before the request is sent.
            translatorUrl = translatorUrl.Replace(" ", "%20");
            Debug.Log("getting " + translatorUrl);
            WWW www = new WWW(translatorUrl);

            // Accumulates frame time. After more than 5 seconds without completion, it shows the
            // no-connection popup, closes the loader and stops.
            float wwwTime = 0;
            while (!www.isDone)
            {
                yield return null;
                wwwTime += Time.deltaTime;
                if (wwwTime > 5)
                {
                    Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_connection"));
                    turnOffLoader();
                    yield break;
                }
            }
            // On a server error, the popup is shown and switchServer runs, so a later lookup uses
            // the other address pair.
            if (String.IsNullOrEmpty(www.error))
            {
                TextReader txt = new StringReader(www.text);
                StartCoroutine(parseXML(txt, citynameDisplay, translatorUrl));
            }
            else { Debug.LogWarning("server error? : " + www.error);
                Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_connection"));
                switchServer();
                turnOffLoader(); }

        }
        yield return null;
    }

    /// <summary>
    /// If the service address equals the backup value, service and storage are set to the defaults;
    /// otherwise both take the backup values.
    /// </summary>
    public void switchServer()
    {
        if (serviceAddr == serviceAddrBack)
        {
            serviceAddr = serviceAddrDef;
            storageAddr = storageAddrDef;
        }
        else
        {
            serviceAddr = serviceAddrBack;
            storageAddr = storageAddrBack;
        }
        Debug.LogWarning("Server switched to: " + serviceAddr);
    }

    /// <summary>
    /// Reads the translator reply one node per frame. Under the root osm element, the first child
    /// decides the case: an error element carrying a code, or one or more city elements. The method
    /// closes the reader when it finishes.
    /// </summary>
    public IEnumerator parseXML(TextReader streamReader, string cityname, string url)
    {
        float tdebug = Time.realtimeSinceStartup;
        Debug.Log("parsing xml at:" + url);
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.IgnoreWhitespace = true;
        // Closing the reader closes the reply's stream too.
        readerSettings.CloseInput = true;
        XmlReader xmlReader = XmlReader.Create(streamReader, readerSettings);

        while (xmlReader.Read())
        {
            if ((xmlReader.Name == "osm") && (xmlReader.NodeType == XmlNodeType.Element))
            {
                // Steps into osm, so the reader sits on its first child.
                xmlReader.ReadStartElement();
                if (xmlReader.Name == "error")
                {
                    // Moves into the error element, so Value holds its text code.
                    xmlReader.ReadStartElement();
                    // Code 0 with town search on shows a not-found popup. With town search off,
                    // the popup offers a retry through reCheckTranslator.
                    if (xmlReader.Value == "0")
                    {
                        if (Preferences.searchTowns)
                            Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_citiesFound"));
                        else
                            Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_citiesSearchTowns"),() => reCheckTranslator(cityname));
                    }
                    else if (xmlReader.Value == "1")
                    {
                        // Code 1: each sug element's name becomes a suggestion. Once the reader
                        // reaches the end, the suggestions are listed as buttons that use the name
                        // as both label and lookup name.
                        while (xmlReader.ReadToFollowing("sug"))
                        {
                            CityHeaderData suggestion = new CityHeaderData();
                            suggestion.name = xmlReader.GetAttribute("name");
                            citiesXML.Add(suggestion);
                        }
                        
                        if (xmlReader.EOF)
                        {
                            Singleton<PopUpManager>.instance.displayPopUpWithList(LEManager.Get("popup.message.whatDidYouMean"));
                            foreach(CityHeaderData city in citiesXML)
                            {
                                addDetectedCityButt(city, city.name, city.name);
                            }
                        }
                    }
                    else if (xmlReader.Value == "2")
                    {
                        // Codes 2 and 255 only show their popups; any other code shows nothing,
                        // but the loader still closes below.
                        Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.unplayableCity"));
                    }
                    else if (xmlReader.Value == "255")
                    {
                        Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_connection"));
                    }
                    turnOffLoader();
                }
                else if (xmlReader.Name == "city")
                {
                    // Reads each city subtree into a CityHeaderData. The do-while always adds at
                    // least one entry, and fuse stops the loop after 1000 cities.
                    int fuse = 0;
                    do {
                        fuse += 1;
                        CityHeaderData city = new CityHeaderData();
                        XmlReader inner = xmlReader.ReadSubtree();
                        city.parseFromSubtree(inner);
                        citiesXML.Add(city);
                    }
                    while (xmlReader.ReadToFollowing("city") && fuse < 1000);
                    // This acts only after the last node has been read. Several cities give a
                    // selectable list and close the loader; a single city goes to checkMaps with
                    // its ID.
                    if (xmlReader.EOF)
                    {
                        if (citiesXML.Count != 1) // If more than 1 city found, generate list and parse according to it. If city is only 1 check if its downloaded and download if not.
                        {
                            turnOffLoader();
                            Singleton<PopUpManager>.instance.displayPopUpWithList(LEManager.Get("menu.singlegame.selectCity") + ":");
                            foreach (CityHeaderData city in citiesXML)
                            {
                                // Each label starts with the searched name, then adds the
                                // population when non-zero, then the country and region when both
                                // exist, else is_in. For example: "Name, population: 5000, C, R".
                                string cityInfo = cityname;
                                if (city.population != 0)
                                    cityInfo = cityInfo + ", population: " + city.population;
                                if (city.Country != null && city.region != null)
                                { cityInfo = cityInfo + ", " + city.Country; cityInfo = cityInfo + ", " + city.region; }
                                else if (city.is_in != null)
                                    cityInfo = cityInfo + ", " + city.is_in;
                                addDetectedCityButt(city, cityname, cityInfo);
                            }
                        }
                        else  StartCoroutine(checkMaps(citiesXML[0].id, cityname));
                    }
                }
            }
            // Yields after every node, so a long reply is spread over many frames.
            yield return null;
        }
        Debug.LogWarning("parseXML exec time : " + (Time.realtimeSinceStartup - tdebug));
        // Elapsed seconds become whole milliseconds: 1.2345 s gives 1234, sent as the analytics
        // event value.
        long t = (long)((Time.realtimeSinceStartup - tdebug) * 1000); // calculate milliseconds
        GoogleAnalyticsV3.getInstance().LogEvent("TRANSLATOR", cityname, url, t);
        // Clearing here keeps one lookup's results out of the next.
        citiesXML.Clear();
        xmlReader.Close();
    }

    /// <summary>
    /// Popup callback: turns town search on in both the desktop and mobile free-game windows,
    /// including their toggles, and repeats the lookup.
    /// </summary>
    private void reCheckTranslator(string cityname)
    {
        Singleton<GUIMenuManager>.instance.freeGameWindow.GetComponent<SingleGameWindow>().setSearchTowns(true);
        Singleton<GUIMenuManager>.instance.freeGameWindow.GetComponent<SingleGameWindow>().searchTownsToggle.isOn = true;
        Singleton<GUIMenuManager>.instance.freeGameMobileWindow.GetComponent<SingleGameWindow>().setSearchTowns(true);
        Singleton<GUIMenuManager>.instance.freeGameMobileWindow.GetComponent<SingleGameWindow>().searchTownsToggle.isOn = true;
        StartCoroutine(checkTranslator(cityname));
    }

    /// <summary>
    /// Always shows the loader with the message. The tip of the day and both abort buttons are
    /// added only while a download runs, the preference allows it, and neither tip panel is open.
    /// </summary>
    public void displayLoader(String message){
        Singleton<TipManager>.instance.displayLoaderWithTip(message,false,true);
        if (Preferences.showTotd && isRunning && !Singleton<TipManager>.instance.tip.activeSelf && !Singleton<TipManager>.instance.tipMobile.activeSelf)
        {
            Singleton<TipManager>.instance.displayTip();
            Singleton<TipManager>.instance.abortButton.gameObject.SetActive(true);
            Singleton<TipManager>.instance.abortButtonMobile.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Starts a map download if the network is reachable. A real ID is logged and passed to GetCity
    /// without checking storage. ID "0" resolves the name through the translator first and
    /// downloads only when that map is not stored.
    /// </summary>
    public void downloadCity(String cityID, String cityName)
    {
        
        if (checkNetworkReachability())
        {
            if (cityID != "0")
            {
                GoogleAnalyticsV3.getInstance().LogEvent("MENU", "DOWNLOAD", cityID, 0);
                StartCoroutine(GetCity(cityID, cityName));
            }
            else
            {
                string url = serviceAddr + "/translator?cityname=" + cityName;
                // Waits up to 60 seconds for the service to answer before the reply is read again
                // as XML.
                if (fileAtUrlExists(url, 60000))
                { 
                // XmlTextReader fetches the URL itself; with the resolver set to null, no external
                // resources are loaded while parsing.
                XmlTextReader reader = new XmlTextReader(url);
                reader.XmlResolver = null;
                string newCityID = null;
                // Takes the id attribute of the first node inside the first city element, then
                // stops reading; if none is found, newCityID stays null.
                while (reader.Read() && newCityID == null) {
                    if (reader.Name == "city") {
                        reader.ReadToDescendant("node");
                        newCityID = reader.GetAttribute("id");
                    }
                }
                reader.Close();
                if (!File.Exists(Application.persistentDataPath + "/Maps/" + newCityID + ".xml"))
                {
                    StartCoroutine(GetCity(newCityID, cityName));
                }
                }
            }
        }
    }
    /// <summary>
    /// Downloads one map XML and its three images into the temporary folder, then moves them to
    /// persistent Maps and updates the menu. isRunning is set before the first yield and cleared on
    /// every exit after that point.
    /// </summary>
    public IEnumerator GetCity(String cityId, String cityName)
    {
        float tdebug = Time.realtimeSinceStartup;

        // Rejects an ID whose file path would resolve outside either Maps folder, such as one
        // containing "../", before anything is fetched.
        if (!isInsideFolder(Application.temporaryCachePath + "/Maps/", Application.temporaryCachePath + "/Maps/" + cityId + ".xml")
            || !isInsideFolder(Application.persistentDataPath + "/Maps/", Application.persistentDataPath + "/Maps/" + cityId + ".xml"))
        {
            Debug.LogError("Invalid city id " + cityId);
            yield break;
        }
        
        string cacheurl = storageAddr + serviceVer + "/" + cityId + "/" + cityId + ".xml";
        string cacheCDNurl = storageCDNAddr + serviceVer + "/" + cityId + "/" + cityId + ".xml";

        WWW www = new WWW(null);

        if (!quietDownloading)
            Singleton<PopUpManager>.instance.popUp.SetActive(true);

        isRunning = true;

        // Source order: the CDN copy, then the storage copy (5 seconds each to answer), then the
        // service's map endpoint with no existence check.
        if (fileAtUrlExists(cacheCDNurl, 5000))
        {
            if (!quietDownloading)
                displayLoader(LEManager.Get("popup.loader.downloading_cdn").Replace("{1}", cityName));
            www = new WWW(cacheCDNurl);
        }
        else if (fileAtUrlExists(cacheurl, 5000))
        {
            if (!quietDownloading)
                displayLoader(LEManager.Get("popup.loader.downloading").Replace("{1}", cityName));
            www = new WWW(cacheurl);
        }
        else
        { // Old Service
            string genurl = serviceAddr + "/map?cityID=" + cityId;
            
            www = new WWW(genurl);
        }
        Debug.LogWarning("Downloading map data from " + www.url);
        // Checks for an error on every frame while waiting, and once more after completion,
        // because a request can finish with an error.
        while (!www.isDone) {
            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error while downloading " + cityId);
                if (quietDownloading) isRunning = false; else turnOffLoader();
                yield break; // returns from method
            }
            if (!quietDownloading)
            {
                // Shows the converting text first; once any progress is reported, the percent text
                // replaces it in the same frame.
                displayLoader(LEManager.Get("popup.loader.map_converting"));

                // The progress text shows whole percents: 7.5 becomes "7", 45.3 becomes "45".
                float progress = (www.progress * 100);
                if (progress > 0) {
                    displayLoader(LEManager.Get("popup.loader.downloading_data").Replace("{1}", cityName) + " " + ((int)progress).ToString() + "%");
                }
            }
            
            yield return null;
        }
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Error while downloading " + cityId);
            if (quietDownloading) isRunning = false; else turnOffLoader();
            yield break; // returns from method
        }
        long t = (long)((Time.realtimeSinceStartup - tdebug) * 1000); // calculate milliseconds
        GoogleAnalyticsV3.getInstance().LogEvent("MAPXML", cityId, www.url, t);
        // The temp folder is created, or emptied of earlier files, so the prefix move below sees
        // only this download's files.
        tempPath = Application.temporaryCachePath + "/Maps/";
        if (!Directory.Exists(tempPath))
        {
            Directory.CreateDirectory(tempPath);
        }
        else if (Directory.GetFiles(tempPath).Length > 0)
            Singleton<ConsoleManager>.instance.deleteFiles(tempPath);

        string fullTempPath = tempPath + cityId + ".xml";
        // Writes the downloaded bytes whatever their content; only the length is checked next.
        File.WriteAllBytes(fullTempPath, www.bytes);

        FileInfo fileInfo = new FileInfo(fullTempPath);
        // An empty map file stops here; the images are not fetched and the loader closes.
        if (fileInfo.Length != 0)
        {
            // The three image coroutines run in parallel, each adding its postfix to
            // finishedCoroutines once its file is written.
            StartCoroutine(WaitForImage(cityId));
            StartCoroutine(WaitForImage(cityId, "BCGbig.png"));
            StartCoroutine(WaitForImage(cityId, "BCGsmall.png"));
            // Waits for all three images; abortDownload stops this coroutine as well, so the wait
            // does not outlive an abort.
            while (finishedCoroutines.Count != 3)
                yield return null;
            if (finishedCoroutines.Count == 3)
            {
                // Moves every temp file starting with the ID: the XML and the three images.
                // A file of the same name left in Maps is replaced.
                foreach (string file in Directory.GetFiles(tempPath, cityId + "*"))
                    File.Move(file, Application.persistentDataPath + "/Maps/" + file.Replace(tempPath, string.Empty), true);

                // Localized name looked up by ID for the menu button and the preview.
                string cityname = Singleton<GameContent>.instance.getLocalizedName(cityId);

                if (!quietDownloading)
                {
                    // Selects the new city, closes the loader, adds its button and moves the list
                    // back to its start position.
                    Preferences.cityID = cityId;
                    turnOffLoader();

                    Singleton<GUIMenuManager>.instance.addCityButton(cityname, cityId);
                    Singleton<GUIMenuManager>.instance.citiesList.transform.localPosition = Vector3.zero;

                    // Moves the new button to the top and blinks it; if a free-game window is
                    // open, its preview shows the name and the small background image.
                    foreach (Transform cityTag in Singleton<GUIMenuManager>.instance.citiesList)
                    {
                        if (cityTag.GetComponent<CityButton>().cityId == cityId)
                        {
                            cityTag.SetAsFirstSibling();
                            StartCoroutine(markLabel(cityTag, 0.3f));

                            if (Singleton<GUIMenuManager>.instance.freeGameWindow.activeSelf || Singleton<GUIMenuManager>.instance.freeGameMobileWindow.activeSelf)
                            {

                                Singleton<CityImage>.instance.text.text = cityname;
                                Singleton<CityImage>.instance.dest.sprite = TextureLoader.LoadSpriteFromTexture(Application.persistentDataPath + "/Maps/" + cityId + "BCGsmall.png");

                            }
                        }
                    }
                }

                // Refreshes the matching campaign scenario's menu element if it is active; only
                // the first match is handled.
                foreach (Scenario myScenario in PlayerProfileManager.profileInstance.campaign.levelList)
                {
                    if (cityId == myScenario.cityId)
                    {
                        if (myScenario.menuUIelement != null && myScenario.menuUIelement.isActiveAndEnabled)
                        {
                            myScenario.menuUIelement.checkiIfDownloaded();
                        }
                        break;
                    }
                }
                Singleton<AchievementManager>.instance.setAchievementStat("stat_downloadedMaps", 1, "achiv_intern");
            }
            // Cleared in the same frame that isRunning drops, before any waiting batch loop
            // resumes, so the next city starts with an empty list.
            finishedCoroutines.Clear();
            isRunning = false;
        }
        else
        {
            if (quietDownloading) isRunning = false; else turnOffLoader();
        }
    }
    /// <summary>
    /// Runs GetMap as a nested coroutine and finishes only when GetMap does.
    /// </summary>
    public IEnumerator WaitForImage(String cityID, string postfix = "BCG.png")
    {
        yield return StartCoroutine(GetMap(cityID, postfix));
    }

    /// <summary>
    /// Fetches one image (postfix BCG.png, BCGbig.png or BCGsmall.png from GetCity) into the
    /// temporary Maps folder. The CDN copy is used if it answers within 6 seconds; otherwise the
    /// storage copy is awaited.
    /// </summary>
    public IEnumerator GetMap(String cityID, string postfix = "BCG.png")
    {
        if (!isInsideFolder(Application.temporaryCachePath + "/Maps/", Application.temporaryCachePath + "/Maps/" + cityID + postfix))
        {
            Debug.LogError("Invalid city id " + cityID);
            yield break;
        }
        string url = storageAddr + serviceVer + "/" + cityID + "/" + cityID + postfix;
        string cacheCDNurl = storageCDNAddr + serviceVer + "/" + cityID + "/" + cityID + postfix;
        WWW www = new WWW(null);
        if (fileAtUrlExists(cacheCDNurl, 6000))
        {
            www = new WWW(cacheCDNurl);
        }
        else
        {
            // If storage does not have the image yet, it polls with a 60-second check and a
            // 1-second pause until the image appears, then waits 3 more seconds before
            // downloading.
            if (!fileAtUrlExists(url, 6000))
            {
                while (!fileAtUrlExists(url, 60000))
                {
                    if (!quietDownloading)
                        displayLoader(LEManager.Get("popup.loader.image_converting"));

                    Debug.Log("Image is not ready, please wait...");
                    Debug.LogWarning("High probability that server won't respond!!!");

                    yield return new WaitForSeconds(1f);
                }
                yield return new WaitForSeconds(3f);
            }
            www = new WWW(url);
        }

        Debug.LogWarning("Downloading map from " + www.url);
        while (!www.isDone) {

            if (!quietDownloading)
            {
                // Whole percents: progress 0.426 shows 42.
                int progress = ((int)(www.progress * 100));
                if (progress > 0)
                {
                    displayLoader(LEManager.Get("popup.loader.downloading_map").Replace("{1}", progress.ToString()));
                }
            }

            yield return null;
        }

        string imagePath = Application.temporaryCachePath + "/Maps/" + cityID + postfix;
        File.WriteAllBytes(imagePath, www.bytes);

        // Signals GetCity; the postfix is added only after the file is written.
        finishedCoroutines.Add(postfix);
        
    }
    /// <summary>
    /// Stops every coroutine on this component, batch loops and lookups included. It then resets
    /// the flags, hides the loader and deletes the temporary maps. If a career window is open and
    /// its city screen count differs from the campaign level count, it returns to that window.
    /// </summary>
    public void abortDownload(){
        this.StopAllCoroutines();
        // Cleared before turnOffLoader, so that method's tip-button branch is skipped here.
        isRunning = false;
        turnOffLoader();
        Singleton<TipManager>.instance.changeTipState();
        finishedCoroutines.Clear();
        Singleton<ConsoleManager>.instance.deleteFiles(Application.temporaryCachePath + "/Maps/");
        if ((Singleton<GUIMenuManager>.instance.careerWindow.activeSelf) && (Singleton<GUIMenuManager>.instance.cityWindow.screensContainer.childCount != PlayerProfileManager.profileInstance.campaign.levelList.Count))
        {
            Singleton<GUIMenuManager>.instance.changeStateWindow(Singleton<GUIMenuManager>.instance.careerWindow);
            downloadingCampaign = false;
            Debug.LogWarning("Map Download: careerWindow");
        }
        if ((Singleton<GUIMenuManager>.instance.careerWindowMobile.activeSelf) && (Singleton<GUIMenuManager>.instance.cityWindowMobile.screensContainer.childCount != PlayerProfileManager.profileInstance.campaign.levelList.Count))
        {
            Singleton<GUIMenuManager>.instance.changeStateWindow(Singleton<GUIMenuManager>.instance.careerWindowMobile);
            downloadingCampaign = false;
            Debug.LogWarning("Map Download: careerWindowMobile");
        }
        Debug.LogWarning("Map Downloader Issue?");
    }
    /// <summary>
    /// Blinks a label three times between the Highlighted and Normal animator states; at 0.3
    /// seconds per state, it lasts 1.8 seconds.
    /// </summary>
    public IEnumerator markLabel(Transform label, float timeBreak)
    {
        for (int i = 0; i < 3; i++)
        {
            label.GetComponent<Animator>().Play("Highlighted");
            yield return new WaitForSeconds(timeBreak);
            label.GetComponent<Animator>().Play("Normal");
            yield return new WaitForSeconds(timeBreak);
        }

    }
    /// <summary>
    /// The same sequential, name-based batch as downloadContentPL, with a different list.
    /// </summary>
    public IEnumerator downloadContentBIG()
    {
        List<string> listOfCitys = new List<string>{ "San Francisco", "San Antonio", "Kabul", "Buenos Aires", "Dhaka", "São Paulo", "Rio de Janeiro", "Santiago",
            "Bogota", "Kinshasa", "Cairo", "Alexandria", "Giza", "Addis Ababa", "Berlin", "Delhi", "Mumbai",
            "Bengaluru", "Hyderabad", "Ahmedabad", "Chennai", "Kolkata", "Surat", "Pune", "Jaipur", "Jakarta",
            "Tehran", "Baghdad", "Abidjan", "Nairobi", "Mexico", "Casablanca", "Yangon", "Pyongyang", "Karachi",
            "Lahore", "Faisalabad", "Rawalpindi", "Hyderabad", "Peshawar", "Lima", "Moscow", "Saint Petersburg", 
            "Riyadh", "Jeddah", "Singapore", "Johannesburg", "Cape Town", "Durban", "Seoul", "Busan", "Madrid",
            "Dar es Salaam", "Bangkok", "Istanbul", "Ankara", "London", "New York", "Los Angeles", "Hanoi"
            };
        foreach(string city in listOfCitys)
        {
            downloadCity("0", city);
            while (isRunning) yield return null;
        }
    }
    /// <summary>
    /// If the map is stored, it closes any alert, waits for it to go, closes the loader, tells the
    /// player the city is already there and blinks its button. Otherwise it starts the download.
    /// </summary>
    public IEnumerator checkMaps(string id, string cityName)
    {
        if (Singleton<PopUpManager>.instance.alertPanel.activeSelf)
            Singleton<PopUpManager>.instance.hidePopUp(); // Just in case
        if (File.Exists(Application.persistentDataPath + "/Maps/" + id + ".xml"))
        {
            while (Singleton<PopUpManager>.instance.alertPanel.activeSelf) // Just in case
                yield return null;
            turnOffLoader();

            Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.re_map").Replace("{1}", cityName));
            foreach (Transform child in Singleton<GUIMenuManager>.instance.citiesList)
            {
                if (child.GetComponent<CityButton>().cityId == id)
                {
                    StartCoroutine(markLabel(child, 0.3f));
                }
            }
        }
        else downloadCity(id, cityName);
    }
    /// <summary>
    /// Spawns a list button tagged with the city's ID, lookup name and population, labels it with
    /// cityInfo, and adds it to the popup's city container without keeping its world position.
    /// </summary>
    public void addDetectedCityButt(CityHeaderData city, string cityname, string cityInfo)
    {
        GameObject cityButton = Singleton<PrefabsDatabase>.instance.Spawn("DetectedCityTag");
        DetectedCityTag tag = cityButton.AddComponent<DetectedCityTag>();
        tag.cityId = city.id;
        tag.cityName = cityname;
        tag.population = city.population;
        cityButton.GetComponentInChildren<Text>().text = cityInfo;
        cityButton.transform.SetParent(Singleton<PopUpManager>.instance.citiesContainer, false);
    }

    /// <summary>
    /// Resolves both paths to full form and checks that the file lies under the folder. A trailing
    /// separator is added so "/Maps" does not also match "/Maps2/x". Any exception from path
    /// resolution gives false.
    /// </summary>
    private static bool isInsideFolder(string folder, string path)
    {
        try
        {
            string baseFull = Path.GetFullPath(folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Hides both loaders and abort buttons; isRunning is cleared here, in abortDownload and at the
    /// end of a downloaded map.
    /// </summary>
    private void turnOffLoader()
    {
        Singleton<TipManager>.instance.loader.SetActive(false);
        Singleton<TipManager>.instance.loaderMobile.SetActive(false);
        Singleton<TipManager>.instance.abortButton.gameObject.SetActive(false);
        Singleton<TipManager>.instance.abortButtonMobile.gameObject.SetActive(false);
        // The tip buttons come back only when this call ended a running download outside a
        // campaign batch and neither close-tip button is visible.
        if (isRunning)
        {
            isRunning = false;
            if (!downloadingCampaign && !Singleton<TipManager>.instance.closeTipButton.gameObject.activeSelf && !Singleton<TipManager>.instance.closeTipButtonMobile.gameObject.activeSelf)
                Singleton<TipManager>.instance.setButtonsVisible(true);
        }
            
    }

    /// <summary>
    /// Returns false, with a no-connection popup unless quiet, when the device reports no internet
    /// reachability.
    /// </summary>
    public bool checkNetworkReachability()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (!quietDownloading)
                Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.no_connection"));
            return false;
        }
        return true;
    }
}
