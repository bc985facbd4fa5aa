/*
 * Runs a weather scenario. When toStart has run out and no conversation is rolling, iterate clears
 * roll, cuts the popularity of fire and steal report types, zeroes drugs and terrorist types,
 * calls updatePopularity and starts the blizzard coroutine once. The coroutine plays background
 * audio and records the bases whose first vehicle has speedModif below 1. Until timeLeft reaches
 * zero it adds a random report from eventsTypes every 30 game seconds, and it may stop one
 * recorded base with a squad-block report.
 */
namespace Call911.GameLogic
{
    using System.Collections;
    using System.Collections.Generic;

    using global::Assets.Scripts.GameLogic;

    using Call911.Behaviour;
    using Call911.General;
    using Call911.Managers;
    using Call911.Police;
    using Call911.Report;

    using UnityEngine;

    /// <summary>
    /// The scenario event - blizzard.
    /// </summary>
    public class ScenarioEventBlizzard : ScenarioEvent
    {
        private string[] eventsTypes =
            {
                "rep_bridgejam", "rep_broken", "rep_caraccident", "rep_car_accident", "rep_car_bump", "rep_tree", "rep_electric", "rep_elevator",
                "rep_pedehit", "rep_contrincident"
            };

        /// <summary>
        /// Filled only once, when the blizzard starts, so bases created later are never chosen for
        /// a block.
        /// </summary>
        private List<PoliceBase> blockableSquad = new List<PoliceBase>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEventBlizzard"/> class.
        /// </summary>
        public ScenarioEventBlizzard()
        {
            for (int i = 1; i <= 3; i++)
            {
                this.duties.Add(i);
            }
            this.warningBeforeStart = true;
        }

        /// <inheritdoc />
        public override void iterate()
        {
            if ((this.toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0f)
            {
                if (this.roll && !Singleton<GameManager>.instance.isRollingConversation())
                {
                    this.roll = false;
                    // updatePopularity is called after the whole loop, once every type has its new
                    // value.
                    foreach (ReportType rt in Singleton<GameManager>.instance.reportGenerator.reportTypes.Values)
                    {
                        if (rt.type == "fire")
                        {
                            rt.popularity /= 3;
                        }
                        else if (rt.type == "steal")
                        {
                            rt.popularity /= 2;
                        }
                        else if (rt.type == "drugs")
                        {
                            rt.popularity = 0;
                        }
                        else if (rt.type == "terrorist")
                        {
                            rt.popularity = 0;
                        }
                    }

                    Singleton<GameManager>.instance.reportGenerator.updatePopularity();
                    Singleton<GameManager>.instance.StartCoroutine(this.blizzard());
                }
            }
        }

        private IEnumerator blizzard()
        {
            Debug.LogWarning("BLIZZARD START!");

            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/bg_blizzard");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();

            //detect blockable
            for (int i = 0; i < Singleton<GameManager>.instance.policeList.Count; i++)
            {
                // speedModif is the same factor that PoliceSquad.getMaxSpeed multiplies in during
                // deployment mode when the event id is event_blizzard. Reading vehicles[0] means
                // each base's squad must have a vehicle.
                if (Singleton<GameManager>.instance.policeList[i].squad.vehicles[0].ofType.speedModif < 1)
                {
                    this.blockableSquad.Add(Singleton<GameManager>.instance.policeList[i]);
                }
            }

            while (Singleton<GameManager>.instance.timeLeft > 0f)
            {
                yield return this.waitByGameplayTime(30f);

                Singleton<GameManager>.instance.addReportByID(this.eventsTypes[Random.Range(0, this.eventsTypes.Length)]);

                // The int overload of Random.Range excludes the upper bound, so the index lies in
                // 0..Count-1. When the list is empty, the Count check below fails first and the
                // index is never used.
                int teamIndex = Random.Range(0, this.blockableSquad.Count);

                if (this.blockableSquad.Count > 0
                    && this.blockableSquad[teamIndex].GetComponent<PoliceBehaviourComponent>().targetReport == null
                    && this.blockableSquad[teamIndex].GetComponent<Follower.BaseFollower>().speed > 0)
                {
                    //spawn reportblock
                    ReportInstance reportInstance = Singleton<GameManager>.instance.reportGenerator.newReportByID("rep_squadblock");
                    reportInstance.ignorable = false;
                    ReportBase blockReport = Singleton<GameManager>.instance.addReport(reportInstance);
                    // The block report is placed at the chosen base's position and the base is
                    // sent to it. Its lat/lon are derived back from that position, with x as
                    // longitude and y as latitude. The house number is drawn from 100 to 299.
                    blockReport.transform.position = this.blockableSquad[teamIndex].transform.position;
                    this.blockableSquad[teamIndex].GetComponent<PoliceBehaviourComponent>().GoToReport(blockReport);
                    blockReport.showAndFollow();
                    Vector2 latLon = Singleton<GameManager>.instance.VectToLatLon(blockReport.transform.position.x, blockReport.transform.position.y);
                    reportInstance.lon = latLon.x;
                    reportInstance.lat = latLon.y;
                    reportInstance.address = reportInstance.setAdress(Random.Range(100, 300).ToString(), Singleton<GameManager>.instance.cityData.getWayNameFor(reportInstance.lat, reportInstance.lon));

                    // After a block the loop waits a further 60 seconds, so the next report comes
                    // at least 90 game seconds later instead of 30.
                    yield return this.waitByGameplayTime(60f);
                }
            }
        }
    }
}
