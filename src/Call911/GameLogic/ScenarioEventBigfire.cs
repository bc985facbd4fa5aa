/*
 * Runs a one-off fire scenario. Once toStart has run out and no conversation is rolling, iterate
 * clears roll and starts the bigfire coroutine on the GameManager. The coroutine plays a sound. In
 * career mode it places a scripted conversation as a call; otherwise it spawns a warehouse report.
 * It then runs checkEventSpawn over all open reports for 240 game seconds, and finally sends four
 * fire-truck squads from one map corner toward the opposite one. spawnChance rates each report by
 * its conversation, the squads already on its scene and its type id.
 */
namespace Call911.GameLogic
{
    using System.Collections;
    using System.Collections.Generic;

    using global::Assets.Scripts.GameLogic;

    using Call911.General;
    using Call911.Managers;
    using Call911.Police;
    using Call911.Report;

    using UnityEngine;

    /// <summary>
    /// The scenario event - bigfire
    /// </summary>
    public class ScenarioEventBigfire : ScenarioEvent
    {
        /// <summary>
        /// The event types
        /// </summary>
        private string[] eventsTypes = { "rep_firealarmtru", "rep_firehouse", "rep_firebuilding", "rep_warehouse", "rep_trashfire" };

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEventBigfire"/> class.
        /// </summary>
        public ScenarioEventBigfire()
        {
            this.dutyNo = 3;
        }

        /// <inheritdoc />
        public override void iterate()
        {
            // toStart drops by the frame's game time on every call. roll is cleared before the
            // coroutine starts, so later calls fall through even though toStart keeps dropping.
            if ((this.toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0f)
            {
                if (this.roll && !Singleton<GameManager>.instance.isRollingConversation())
                {
                    this.roll = false;
                    Singleton<GameManager>.instance.StartCoroutine(this.bigfire());
                }
            }
        }

        private IEnumerator bigfire()
        {
            Debug.LogWarning("BIGFIRE START!");

            yield return this.waitByGameplayTime(5f);

            string bigFireId = "82a";

            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/fireworks_start");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();

            yield return this.waitByGameplayTime(5f);

            if (LevelData.careerMode)
            {
                Debug.LogError("Conversation starts!");
                Conversation bigFireConv = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID(bigFireId);
                Singleton<GameManager>.instance.newCallButton.newCall(bigFireConv);
                // Polls once per frame until the conversation's report leaves NONEYET.
                while (bigFireConv.reportInstance.wayResolved == ReportInstance.ResolveType.NONEYET)
                {
                    yield return null;
                }

                // On NOREACTION the same conversation object is placed once more after another
                // wait, and that second result is not awaited. Any other result is only logged.
                if (bigFireConv.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION)
                {
                    yield return this.waitByGameplayTime(5f);
                    Singleton<GameManager>.instance.newCallButton.newCall(bigFireConv);
                }
                else
                {
                    Debug.LogError(bigFireConv.reportInstance.wayResolved);
                }
            }
            else
            {
                Singleton<GameManager>.instance.reportGenerator.newReportByID("rep_warehouse").setInCityCentre("building");
            }

            yield return null;

            Debug.LogWarning("BIGFIRE ADDED!");

            //wait existing report
            for (float timer = 240f, timer1s = 5f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
            {
                yield return null;
                timer1s -= Singleton<GameManager>.instance.getGameTimeDelta();
                if (timer1s < 0)
                {
                    // For 240 game seconds, every 5 game seconds each open report goes through
                    // checkEventSpawn. The foreach runs over a copy of reportList, so it is
                    // unaffected if the list changes during the calls.
                    List<ReportBase> listcp = new List<ReportBase>(Singleton<GameManager>.instance.reportList);

                    foreach (ReportBase rb in listcp)
                    {
                        this.checkEventSpawn(rb.reportInstance, this.eventsTypes);
                    }

                    // Resetting to 5 instead of adding 5 drops the overshoot. A timer at -0.02
                    // becomes 5, so scans come slightly more than 5 seconds apart.
                    timer1s = 5;
                }
            }

            Debug.LogWarning("RESCUE TEAMS!");
            //spawn
            PoliceBase[] extrafireteam = new PoliceBase[4];
            for (int i = 0; i < 4; i++)
            {
                // Each squad gets a new base at the (ymax, xmax) corner. After one frame it is
                // sent toward (ymin, xmin), and a one-second game-time wait spaces the four trucks
                // apart.
                PoliceSquad ps = Singleton<GameManager>.instance.levelData.generateUnassignedRandomSquad("ve_firetruck");
                PoliceBase pb = Singleton<GameManager>.instance.CreatePoliceBase(ps, true);
                pb.setLocation(Singleton<GameManager>.instance.cityData.ymax, Singleton<GameManager>.instance.cityData.xmax);//not visible for player
                extrafireteam[i] = pb;

                //go to corner
                yield return null;
                pb.GoToPoint(Singleton<GameManager>.instance.latLonToVect(Singleton<GameManager>.instance.cityData.ymin, Singleton<GameManager>.instance.cityData.xmin));//only moving once

                //wait
                for (float timerd = 1f; (timerd -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                    yield return null;
            }
        }

        /// <inheritdoc />
        public override float spawnChance(ReportInstance reportInstance)
        {
            // A conversation id of det1firework scores 1 before anything else. Otherwise, a squad
            // on the scene whose first vehicle has type fire gives 0, so every squad there needs
            // at least one vehicle. A report whose type id is in eventsTypes gives a random value
            // from 0.1 to 0.2, and all others give 0.
            if (reportInstance.conversation != null)
            {
                if (reportInstance.conversation.id == "det1firework")
                {
                    return 1f;
                }
            }

            foreach (Squad squad in reportInstance.eventScene.getSquads())
            {
                if (squad.vehicles[0].ofType.type == "fire")
                {
                    return 0f;
                }
            }
            
            foreach (string evType in this.eventsTypes)
            {
                if (reportInstance.ofType.id == evType)
                {
                    return Random.Range(0.1f, 0.2f);
                }
            }

            return 0f;
        }
    }
}
