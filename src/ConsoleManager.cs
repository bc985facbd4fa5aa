/*
 * Developer console: the back-quote key or switchButton_Click toggles the panel, and Submit
 * matches the lower-cased input against a fixed set of cheat and test commands. Many of these
 * commands run only in the Game or Menu scene. Most handled commands write an echo and a reply
 * into the message log through addComand, which also clears and refocuses the input. resetCamp,
 * deleteFiles, ClearAll and cleanUp wipe saved campaigns, maps, preferences and menu city lists,
 * while the player's achievements are carried over into the new profile.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;
using Call911.Assets;
using Call911.GUI;

public class ConsoleManager : Call911.General.Singleton<ConsoleManager>
{
    public Transform consolePanel;
    public Button submitButton;
    public InputField inputField;
    public Text message;

    public GameObject alert;

    public Transform slotVehicle;

    public string lastCmd;

    void Start()
    {
        // Start replaces the inspector references with components found by path under
        // Canvas/ConsolePanel, so those paths must exist.
        submitButton = transform.Find("Canvas/ConsolePanel/InputPanel/Button").GetComponent<Button>();
        submitButton.onClick.AddListener(Submit);
        inputField = transform.Find("Canvas/ConsolePanel/InputPanel/InputField").GetComponent<InputField>();
        message = transform.Find("Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            // Closing clears and unfocuses the input before hiding it; opening focuses the input
            // at once so typing can start.
            if (consolePanel.gameObject.activeSelf)
            {
                inputField.text = string.Empty;
                inputField.DeactivateInputField();
                consolePanel.gameObject.SetActive(false);
            }
            else
            {
                consolePanel.gameObject.SetActive(true);
                inputField.ActivateInputField();
            }
        }

        // Return submits on key release, and only while the field is not focused and the panel is
        // open.
        if (Input.GetKeyUp(KeyCode.Return) && !inputField.isFocused && consolePanel.gameObject.activeSelf)
        {
            Submit();
        }

        // Up arrow restores just the single last command, already in lower case.
        if (Input.GetKeyDown(KeyCode.UpArrow) && consolePanel.gameObject.activeSelf)
        {
            inputField.text = lastCmd;
        }
    }

    public void switchButton_Click()
    {
        if (consolePanel.gameObject.activeSelf)
        {
            inputField.text = string.Empty;
            inputField.DeactivateInputField();
            consolePanel.gameObject.SetActive(false);
        }
        else
        {
            consolePanel.gameObject.SetActive(true);
            inputField.ActivateInputField();
        }
    }

    void Submit()
    {
        // The raw text, before lower-casing, is sent to analytics when an instance exists.
        if (GoogleAnalyticsV3.getInstance())
        {
            GoogleAnalyticsV3.getInstance().LogEvent("CODE", "ENTERED", inputField.text, 0);
        }

        // Command words are matched without regard to case, and the first branch whose condition
        // holds wins.
        string cmd = inputField.text.ToLower();
        lastCmd = cmd;
        // Exact matches come first. The Contains checks further down match anywhere in the text,
        // so their order matters.
        if (cmd == "givemethemoney" && Application.loadedLevelName == "Game")
        {
            // Adds 1,000,000 to cash and refreshes the cash button with the new total.
            addComand("1.000.000$ has been added.");
            GameManager.instance.levelData.cash += 1000000;
            ManagmentManager.instance.setCashButton(GameManager.instance.levelData.cash);
        }
        else if (cmd == "unlockallmaps" && Application.loadedLevelName == "Menu")
        {
            addComand("All maps are unlocked.");

            foreach(Call911.GameLogic.Scenario scenario in PlayerProfileManager.profileInstance.campaign.levelList)
            {
                // Every scenario in the campaign is unlocked, then the profile is saved so the
                // change persists.
                scenario.unlock();
            }

            PlayerProfileManager.profileInstance.Save();
        }
        else if (cmd == "resolveall" && Application.loadedLevelName == "Game")
        {
            if (GameManager.instance.dutyMode)
            {
                if (GameManager.instance.reportList.Count == 0)
                {
                    addComand("No reports!");
                }
                else
                {
                    addComand("All reports are resolved!");
                    // Each report is removed from its tab, despawned and counted as done, and the
                    // list is emptied once after the loop.
                    foreach (Call911.Report.ReportBase report in GameManager.instance.reportList)
                    {
                        ReportsTab.instance.tabController.removeReport(report);
                        PrefabsDatabase.instance.Despawn(report.gameObject);
                        GameManager.instance.levelData.statistics.reportsDoneTotal++;
                    }
                    GameManager.instance.reportList.Clear();
                }
            }
            else
            {
                addComand("Start duty to resolve reports!");
            }
        }
        else if (cmd == "resetcamp" && Application.loadedLevelName == "Menu")
        {
            resetCamp();

            addComand("All maps are locked.");
        }
        else if (cmd == "finishd" && Application.loadedLevelName == "Game" && GameManager.instance.dutyMode)
        {
            addComand("Duty has been finished.");
            // Duty mode is part of the condition, so outside a duty this command falls through to
            // the unknown-command reply.
            GameManager.instance.endDuty();
        }
        else if (cmd == "saveg" && Application.loadedLevelName == "Game")
        {
            addComand("Game has been saved.");
            GameManager.instance.levelData.SaveXML();
        }
        else if (cmd == "loadg" && Application.loadedLevelName == "Game")
        {
            Application.LoadLevel("Game");
            addComand("Game has been loaded.");
        }
        else if (cmd == "resetl")
        {
            // Deletes the current city's save, checking the career file before the story file, or
            // else the free-game file; this works in any scene.
            if (Call911.GameLogic.LevelData.careerMode)
            {
                //load from xml
                if (System.IO.File.Exists(Application.persistentDataPath + "/Career/" + Preferences.cityID + ".xml"))
                    System.IO.File.Delete(Application.persistentDataPath + "/Career/" + Preferences.cityID + ".xml");
                else if (System.IO.File.Exists(Application.persistentDataPath + "/Stories/" + Preferences.cityID + ".xml"))
                    System.IO.File.Delete(Application.persistentDataPath + "/Stories/" + Preferences.cityID + ".xml");
            }
            else
            {
                //from free game
                if (System.IO.File.Exists(Application.persistentDataPath + "/FreeGames/" + Preferences.cityID + ".xml"))
                    System.IO.File.Delete(Application.persistentDataPath + "/FreeGames/" + Preferences.cityID + ".xml");
            }
            addComand("Resetting level...");
            Application.LoadLevel("Game");

            // The method keeps running after the scene load request, so this reply is still
            // written.
            addComand("Level has been reset.");
        }
        else if (cmd == "instantcalls")
        {
            // instantcalls and alwaysfight each flip a flag and print its new value as True or
            // False.
            Preferences.instantReports = !Preferences.instantReports;
            addComand("Instant Call is " + Preferences.instantReports);
        }
        else if (cmd == "alwaysfight")
        {
            Preferences.alwaysFight = !Preferences.alwaysFight;
            addComand("AlwaysFight is " + Preferences.alwaysFight);
        }
        else if (cmd == "makebasesave")
        {
            // Application.dataPath is the project's Assets folder in the editor, so this writes
            // the current level into Resources/Scenarios as the city's base scenario.
            string path = Application.dataPath + "/Resources/Scenarios/" + Preferences.cityID + ".xml";
            GameManager.instance.levelData.Save(path);
            addComand("Base save made at " + path);
        }
        else if (cmd == "clearall")
        {
            ClearAll();
            addComand("All saves has been deleted!");
        }
        else if (cmd == "downloadcontent")
        {
            // This coroutine runs on the console, unlike the ones below that run on MapDownloader,
            // so it stops if the console object is disabled or destroyed.
            StartCoroutine(MapDownloader.instance.downloadContent(null));
            addComand("Start downloading maps!");
        }
        else if (cmd == "downloadcontentpl")
        {
			MapDownloader.instance.StartCoroutine(MapDownloader.instance.downloadContentPL());
            addComand("Start downloading maps!");
        }
        else if (cmd == "downloadcontentbig")
        {
			MapDownloader.instance.StartCoroutine(MapDownloader.instance.downloadContentBIG());
            addComand("Start downloading BIG maps!");
        }
        else if (cmd == "preload")
        {
			MapDownloader.instance.StartCoroutine(GUIMenuManager.instance.preloadAll());
            addComand("preloading...");
        }
        else if (cmd.Contains("startcall ") && Application.loadedLevelName == "Game")
        {   
            // Substring(10) drops "startcall " (9 letters plus a space). For example, "startcall
            // c12" gives "c12". Without the space the command is unknown.
            string id = cmd.Substring(10);
            
            addComand("starting call " + id);
            PreferencesEdit.instance.testConversation = id;
            GameManager.instance.startCall(id, false);
        }
        else if (cmd.Contains("addrep ") && Application.loadedLevelName == "Game")
        {
            // "addrep " is 7 characters, so "addrep 5" adds the report with id "rep_5".
            string id = cmd.Substring(7);

            addComand("starting report " + id);
            GameManager.instance.addReportByID("rep_" + id);
        }
        else if (cmd.Contains("retestc"))
        {
            // Reloads local conversations and replays the last id set by startcall, without
            // writing anything to the log.
            GameManager.instance.levelData.scenarioConversations.loadLocal();
            GameManager.instance.startCall(PreferencesEdit.instance.testConversation, true);
        }
        else if (cmd.Contains("reputation"))
        {
            // Adds 100 reputation on each use, in any scene.
            GameManager.instance.levelData.statistics.reputation += 100;
            addComand("+100 Reputation");
        }
        else if (cmd.Contains("saveprefs"))
        {
            addComand("Saving prefs...");
            PreferencesEdit.instance.savePreferences();
            addComand("preferences saved!");
        }
        else if (cmd.Contains("importloc"))
        {
            addComand("Loading local conversations");
            GameManager.instance.levelData.scenarioConversations.loadLocal();
            addComand("Loaded!");
        }
        else if (cmd.Contains("selftalk"))
        {
            Preferences.selfTalk = !Preferences.selfTalk;
            addComand("Preferences.selfTalk is now " + Preferences.selfTalk);
        }
        else if (cmd.Contains("quickd"))
        {
            PreferencesEdit.instance.quickQuotes = !PreferencesEdit.instance.quickQuotes;
            addComand("PreferencesEdit.quickQuotes is now " + PreferencesEdit.instance.quickQuotes);
        }
        else if (cmd.Contains("setdutytime ") && System.Single.TryParse(cmd.Substring(cmd.IndexOf(" ")), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dutyTime))
        {
            // The substring keeps the leading space, which Single.TryParse accepts, so "setdutytime
            // 300" gives 300 (a dot before decimals in every locale). Without a number the command
            // is unknown.
            PreferencesEdit.instance.dutyTimeDef = dutyTime;
            addComand("dutyTimeDef is now " + PreferencesEdit.instance.dutyTimeDef);
        }
        else if (cmd.Contains("checkconventionmode"))
        {
            addComand("Convention Mode is now " + (PreferencesEdit.instance.isConventionMode ? "ON" : "OFF"));
        }
        else if (cmd.Contains("conventionmode"))
        {
            // checkconventionmode is tested first because it contains conventionmode; swapping the
            // two branches would turn a status check into a toggle.
            PreferencesEdit.instance.isConventionMode = !PreferencesEdit.instance.isConventionMode;
            addComand("Convention Mode is now " + (PreferencesEdit.instance.isConventionMode ? "ON" : "OFF"));
            if (PreferencesEdit.instance.isConventionMode)
            {
                // Turning convention mode on shortens a duty to 240 and turns the tutorial on.
                // Turning it off restores 480 but leaves showTutorial as it is.
                PreferencesEdit.instance.dutyTimeDef = 240.0f;
                Preferences.showTutorial = true;
            }
            else
            {
                PreferencesEdit.instance.dutyTimeDef = 480.0f;
            }

            // The three values are stored in PlayerPrefs, the flags as 1 or 0 and the duty time as
            // a float.
            PlayerPrefs.SetInt("showTutorial", Preferences.showTutorial ? 1 : 0);
            PlayerPrefs.SetFloat("dutyTimeDef", PreferencesEdit.instance.dutyTimeDef);
            PlayerPrefs.SetInt("isConventionMode", PreferencesEdit.instance.isConventionMode ? 1 : 0);
        
        }
        else if (cmd.Contains("changelangto "))
        {
            // The name is cut from the original input, not from cmd, so its case is kept
            // ("changelangto " is 13 characters). It is accepted only if a matching .txt file
            // exists under StreamingAssets/Languages.
            string lang = inputField.text.Substring(13);
            if (System.IO.File.Exists(Application.streamingAssetsPath + "/Languages/" + lang + ".txt"))
            {
                PlayerPrefs.SetString("language", lang);
                LocalizationEditor.LEManager.CurrentLocSet = lang;
                addComand("Language: " + LocalizationEditor.LEManager.CurrentLocSet);
            }
            else
            {
                addComand(lang + " language is not exists!");
            }
        }
        else if (cmd.Contains("refreshscene"))
        {
            // Reloads the active scene by name, without a reply in the log.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        else if (cmd.Contains("isileg"))
        {
            bool res;

            // checkSteamVersion returns false here, so this always prints False.
            res = checkSteamVersion();

            Debug.LogWarning("isleg: " + res);

            addComand("" + res);

        }
        else if (cmd.Contains("startws"))
        {
            // Career mode is set before the fixed scenario is built and started on its map.
            Call911.GameLogic.LevelData.careerMode = true;
            Preferences.currentScenario = new Call911.GameLogic.Scenario("Washington", "158368533");
            GUIMenuManager.instance.StartOnMap("158368533");
        }
        else if(cmd.Contains("startevent "))
        {
            // "startevent " is 11 characters. An unknown event id writes nothing, so the input
            // stays in the field.
            string eventId = cmd.Substring(11);
            string fullId = "event_" + eventId;

            Call911.GameLogic.ScenarioEvent scenarioEvent = Call911.GameLogic.ScenarioEvent.getEventByID(fullId);
            if(scenarioEvent != null)
            {
                addComand("event started!" + fullId);
                Debug.LogError("LOADED EVENT!");
                // The event found is only stored on the level data; this branch does not start it.
                GameManager.instance.levelData.scenarioEvent = scenarioEvent;
            }            

        }
        else if (cmd.Contains("downloadcity ") && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
        {
            // "downloadcity " is 13 characters. The download starts only when no map XML for the
            // id is stored yet and the network is reachable.
            string id = cmd.Substring(13);

            if (!System.IO.File.Exists(Application.persistentDataPath + "/Maps/" + id + ".xml"))
            {
                MapDownloader.instance.quietDownloading = true;

                if (MapDownloader.instance.checkNetworkReachability())
                {
                    MapDownloader.instance.downloadCity(id, string.Empty);
                    addComand("Downloading city with id: " + id);
                }
                else
                {
                    addComand("Check network connection!");
                }
            }
            else
            {
                addComand("City with id: " + id + " exists!");
            }
        }
        else
        {
            addComand("Unknow command");
        }
    }

    public bool checkSteamVersion()
    {
        return false;
    }

    void addComand(string response)
    {
        // The echo uses the original input text. The first entry has no leading newline, so after
        // "saveg" an empty log reads "saveg", a newline, then "Game has been saved.".
        if (message.text == string.Empty)
        {
            message.text = inputField.text + "\n" + response;
            // Both branches clear and refocus the input, so the next command can be typed at once.
            inputField.text = string.Empty;
            inputField.ActivateInputField();
        }
        else
        {
            message.text += "\n" + inputField.text + "\n" + response;
            inputField.text = string.Empty;
            inputField.ActivateInputField();
        }
    }

    public void resetCamp()
    {
        deleteFiles(Application.persistentDataPath + "/Career");
        deleteFiles(Application.persistentDataPath + "/Stories");

        // The achievement list is read before the profile file is deleted and is passed to the new
        // profile, so achievements survive the reset.
        System.Collections.Generic.List<Achievement> achievements = PlayerProfileManager.profileInstance.achievementList;

        System.IO.File.Delete(Application.persistentDataPath + "/PlayerProfile.xml");
        PlayerProfileManager.instance.createNewPlayerProfile(achievements);


    }

    public void deleteFiles(string path)
    {
        // Removes only files directly in the folder, not subfolders. The folder must exist, or
        // Directory.GetFiles throws DirectoryNotFoundException.
        foreach (string fileName in System.IO.Directory.GetFiles(path))
        {
            System.IO.File.Delete(fileName);
        }
    }

    public void ClearAll()
    {
        // Order: campaign and profile first, then free games and maps, then menu objects.
        // PlayerPrefs is cleared near the end, so loadPreferences starts from empty prefs.
        resetCamp();
        
        deleteFiles(Application.persistentDataPath + "/FreeGames");
        deleteFiles(Application.persistentDataPath + "/Maps");

        cleanUp();

        PlayerPrefs.DeleteAll();
        PreferencesEdit.instance.loadPreferences();

        GUIMenuManager.instance.addListenerAndTitle(Preferences.cityID, "Menu.button.startTutorial");

        Call911.GameLogic.LevelData.careerMode = true;
        // The options windows are re-initialized only when a menu manager exists.
        if (GUIMenuManager.instance)
        {
            GUIMenuManager.instance.options.init();
            GUIMenuManager.instance.optionsMobile.init();
        }

        if (MobileDebuggerComponent.instance)
        {
            MobileDebuggerComponent.instance.switchDebugger(Preferences.showDebugger);
        }
    }

    public void cleanUp()
    {
        foreach (Transform city in GUIMenuManager.instance.citiesList)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            Destroy(city.gameObject);
        }

        foreach (Transform t in GUIMenuManager.instance.cityWindow.screensContainer)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in GUIMenuManager.instance.cityWindowMobile.screensContainer)
        {
            Destroy(t.gameObject);
        }

        GUIMenuManager.instance.cityWindow.resetWidth();
        GUIMenuManager.instance.cityWindowMobile.resetWidth();

        // Both city ids are cleared, so no city stays selected after the wipe.
        Preferences.cityID = string.Empty;
        Preferences.lastCityID = string.Empty;
    }
}
