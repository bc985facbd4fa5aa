/*
 * Runs a protest scenario. After the start delay, iterate clears roll and launches the protest
 * coroutine once. The coroutine loads the bos1incident conversation and passes it to
 * newCallAnswered after 5 game seconds. After 5 more seconds it spawns six swat-van squads at the
 * (ymax, xmax) corner and sends each toward (ymin, xmin), one game second apart.
 */
namespace Call911.GameLogic
{
    using System.Collections;

    using Call911.General;
    using Call911.Managers;
    using Call911.Police;

    using UnityEngine;

    /// <summary>
    /// The scenario event - protest.
    /// </summary>
    public class ScenarioEventProtest : ScenarioEvent
    {
        /// <summary>
        /// The ScenarioEventProtest constructor
        /// </summary>
        public ScenarioEventProtest()
        {
            this.dutyNo = 3;
        }

        /// <inheritdoc />
        public override void iterate()
        {
            if ((this.toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0f)
            {
                if (this.roll && !Singleton<GameManager>.instance.isRollingConversation())
                {
                    this.roll = false;
                    Singleton<GameManager>.instance.StartCoroutine(this.protest());
                }
            }
        }

        private IEnumerator protest()
        {
            #region Variables

            Conversation callConv1;

            #endregion

            Debug.LogWarning("PROTEST START!");

            // The conversation is handed to newCallAnswered, not placed through newCallButton as
            // in the other events.
            callConv1 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("bos1incident");

            yield return this.waitByGameplayTime(5f);

            Singleton<GameManager>.instance.newCallAnswered(callConv1);

            yield return this.waitByGameplayTime(5f);

            //spawn
            PoliceBase[] armyteam = new PoliceBase[6];
            for (int i = 0; i < 6; i++)
            {
                PoliceSquad ps = Singleton<GameManager>.instance.levelData.generateUnassignedRandomSquad("ve_swatvan");
                // CreatePoliceBase gets false here, while the fire event passes true. The
                // coroutine yields one frame after each base is placed before calling GoToPoint.
                PoliceBase pb = Singleton<GameManager>.instance.CreatePoliceBase(ps, false);
                pb.setLocation(Singleton<GameManager>.instance.cityData.ymax, Singleton<GameManager>.instance.cityData.xmax);//not visible for player
                armyteam[i] = pb;

                //go to corner
                yield return null;
                pb.GoToPoint(Singleton<GameManager>.instance.latLonToVect(Singleton<GameManager>.instance.cityData.ymin, Singleton<GameManager>.instance.cityData.xmin));//only moving once

                //wait
                for (float timerd = 1f; (timerd -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                    yield return null;
            }

        }
    }
}
