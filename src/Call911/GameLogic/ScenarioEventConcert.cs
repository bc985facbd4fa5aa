/*
 * Runs a festival scenario around one hosting report. If a custom conversation's XML file exists
 * for the event id, generateOnDeploy loads it and turns its report into a permanent city-centre
 * report with a combined icon. After the start delay, iterate launches the concert coroutine once.
 * It plays background audio, sets the hosting report's element timers to very large values, and
 * runs checkEventSpawn on that report every 10 game seconds until timeLeft reaches zero. It then
 * clears the report's squads and destroys its report base. spawnChance rates reports by the
 * vehicles already on their scene.
 */
namespace Call911.GameLogic
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using global::Assets.Scripts.GameLogic;

    using Call911.General;
    using Call911.Managers;
    using Call911.Report;

    using UnityEngine;

    /// <summary>
    /// The scenario event - concert
    /// </summary>
    public class ScenarioEventConcert : ScenarioEvent
    {
        /// <summary>
        /// The event types
        /// </summary>
        private string[] eventsTypes =
            {
                "rep_drinking_in_public", "rep_pickpocket", "rep_vandals", "rep_drug_usage", "rep_drug_dealer", "rep_beating", "rep_fight",
                "rep_drunken_driver", "rep_rape", "rep_bombing_threat", "rep_assault", "rep_epilepsy", "rep_drunkdriver", "rep_pedehit", "rep_broken",
                "rep_twist", "rep_overuse", "rep_intoxication", "rep_uncons", "rep_caraccident", "rep_carblock", "rep_trashfire", "rep_gunwound",
                "rep_shoplifting", "rep_atm", "rep_wrongway", "rep_loud_party",
            };

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEventConcert"/> class.
        /// </summary>
        public ScenarioEventConcert()
        {
            for (int i = 1; i <= 3; i++)
            {
                this.duties.Add(i);
            }

            this.warningBeforeStart = true;
        }

        /// <inheritdoc />
        public override void generateOnDeploy()
        {
            // Strips the prefix from the event id, so event_blizzard would become blizzard. The
            // same id names both the folder and the file under StreamingAssets/CustomCalls.
            string id = Singleton<GameManager>.instance.levelData.scenarioEventid.Replace("event_", string.Empty);

            if (File.Exists(Application.streamingAssetsPath + "/CustomCalls/" + id + "/" + id + ".xml"))
            {
                ReportInstance repi = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID(id).reportInstance;
                // The conversation is detached from the report instance, and the report is made
                // non-ignorable with all needed help shown.
                repi.conversation = null;
                repi.ignorable = false;
                repi.showAllHelpNeeded = true;
                repi.setInCityCentre("park");

                Sprite icon = Resources.Load<Sprite>("Icons/Reports/polmedfire");
                repi.currentIcon = icon;

                repi.eventScene.reportBase.GetComponent<ReportVisual>().icon.sprite = icon;
                // The icon is also set on the first panel in the reports tab container, and that
                // panel's time display is hidden.
                ReportPanel rp = Singleton<ReportsTab>.instance.tabController.container.GetChild(0).GetComponent<ReportPanel>();
                rp.reportIcon.sprite = icon;
                rp.time.gameObject.SetActive(false);
            }
        }

        /// <inheritdoc />
        public override void iterate()
        {
            if ((this.toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0f)
            {
                if (this.roll && !Singleton<GameManager>.instance.isRollingConversation())
                {
                    this.roll = false;
                    Singleton<GameManager>.instance.StartCoroutine(this.concert());
                }
            }
        }

        private IEnumerator concert()
        {
            Debug.LogWarning("CONCERT START!");

            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/bg_festival");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();

            // The hosting report is the first entry of reportList, so the list must not be empty
            // when the concert starts.
            ReportInstance repInstance = Singleton<GameManager>.instance.reportList[0].reportInstance;

            foreach (EventElement element in repInstance.eventScene.elements.Values)
            {
                // GetType() == typeof(FireJob) matches only that exact class. Subclasses of
                // FireJob take the else branch and get timeToResolve instead.
                if (element.GetType() == typeof(FireJob))
                {
                    (element as FireJob).workChange = 1000000f;
                }
                else
                {
                    element.timeToResolve = 1000000f;
                }
            }

            //wait report resolve
            for (float timer = 10f; Singleton<GameManager>.instance.timeLeft > 0f;)
            {
                // Resetting timer to 10 drops the frame's overshoot. Only the hosting report is
                // checked, not other open reports.
                yield return null;
                timer -= Singleton<GameManager>.instance.getGameTimeDelta();
                if (timer < 0)
                {
                    this.checkEventSpawn(repInstance, this.eventsTypes);
                    timer = 10;
                }
            }

            // removeAll runs only when squads are present on the scene. The report base is
            // destroyed in either case.
            if (repInstance.eventScene.getSquads().Count > 0)
            {
                repInstance.eventScene.removeAll();
            }

            Singleton<GameManager>.instance.DestroyReportBase(repInstance.eventScene.reportBase);
        }

        /// <inheritdoc />
        public override float spawnChance(ReportInstance hostingEvent)
        {
            #region Variables

            int polices;
            int firefighters;
            int medics;

            #endregion

            polices = firefighters = medics = 0;

            // Counts vehicles, not squads: one squad with two police vehicles adds 2 to polices.
            foreach (Squad squad in hostingEvent.eventScene.getSquads())
            {
                foreach (PoliceVehicleInstance pv in squad.vehicles)
                {
                    if (pv.ofType.type == "police")
                        polices++;
                    else if (pv.ofType.type == "medical")
                        medics++;
                    else if (pv.ofType.type == "fire")
                        firefighters++;
                }
            }

            // With 3 police, 2 medical and 1 fire vehicle the result is 0. With only 2 police, a
            // listed report type gives 0.1 to 0.2 and any other type gives 1.
            if (polices >= 3 && medics >= 2 && firefighters >= 1)
            {
                return 0f;
            }
            
            foreach (string evType in this.eventsTypes)
            {
                if (hostingEvent.ofType.id == evType)
                {
                    return Random.Range(0.1f, 0.2f);
                }
            }

            return 1f;
        }
    }
}
