/*
 * Runs a scripted four-call sequence. After the start delay, iterate launches washingtonEvent
 * once. It loads the four wa_b conversations, waits 6 game seconds, places the first call and
 * re-places it whenever it ends with no reaction. Once that call stops rolling, it waits 2
 * seconds, plays an explosion, then places the second, third and fourth calls 30, 60 and 60 game
 * seconds apart. Ninety seconds after the fourth call, it checks how the third call was resolved
 * and may execute that scene's bomb effect.
 */
namespace Call911.GameLogic
{
    using System.Collections;

    using global::Assets.Scripts.GameLogic;

    using Call911.General;
    using Call911.Managers;

    using UnityEngine;

    /// <summary>
    /// The scenario event: Terrorists in Washington
    /// </summary>
    public class ScenarioEventWA : ScenarioEvent
    {
        /// <summary>
        /// The ScenarioEventWA constructor
        /// </summary>
        public ScenarioEventWA()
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
                    Singleton<GameManager>.instance.StartCoroutine(this.washingtonEvent());
                }
            }
        }

        private IEnumerator washingtonEvent()
        {
            #region Variables

            Conversation callConv1;
            Conversation callConv2;
            Conversation callConv3;
            Conversation callConv4;

            #endregion

            Debug.LogWarning("TERRORISTS EVENT START!");

            // All four conversations are loaded up front, so calls two to four use these same
            // objects. Only the first is reloaded.
            callConv1 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b1");
            callConv2 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b2");
            callConv3 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b3");
            callConv4 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b4");

            yield return null;

            // The timer is reduced before the test, so the loop yields until more than 6 game
            // seconds have passed. Every later wait in this coroutine uses the same pattern.
            for (float timer = 6f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;

            Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 1000f;

            Debug.LogWarning("FIRST CALL START!");

            //start call1
            Singleton<GameManager>.instance.newCallButton.newCall(callConv1);
            yield return null;
            // While the first call is active, a NOREACTION result reloads "wa_b1" and places it
            // again. The loop then follows the new conversation.
            while (callConv1.rolling)
            {
                yield return null;

                if (callConv1.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION)
                {
                    callConv1 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b1");
                    Singleton<GameManager>.instance.newCallButton.newCall(callConv1);
                }
            }

            Debug.LogWarning("FIRST CALL END, BUM!");

            for (float timer = 2f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;

            // actionSetLocation is called only when the first call has a report window but no
            // report base yet.
            if (callConv1.reportInstance.reportWindow != null && callConv1.reportInstance.eventScene.reportBase == null)
            {
                callConv1.reportInstance.reportWindow.talkDetailsPanel.actionSetLocation();
            }
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Explosion1");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();

            for (float timer = 30f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;


            //Start second call

            Debug.LogWarning("TERRORISTS CALL 2!");
            Singleton<GameManager>.instance.newCallButton.newCall(callConv2);

            for (float timer = 60f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;


            //Start third call
            callConv3.reportInstance.finalOpinion = 15;
            // Calls three and four get finalOpinion 15 before they are placed.
            Singleton<GameManager>.instance.newCallButton.newCall(callConv3);

            for (float timer = 60f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;

            //Start 4th call
            callConv4.reportInstance.finalOpinion = 15;
            Singleton<GameManager>.instance.newCallButton.newCall(callConv4);

            // From the end of the first call to the bomb check is 2 + 30 + 60 + 60 + 90 = 242 game
            // seconds.
            for (float timer = 90f; (timer -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0f;)
                yield return null;

            //detonate
            //if player didnt answer the 3rd call
            if (callConv3.reportInstance.wayResolved == ReportInstance.ResolveType.NONEYET || callConv3.reportInstance.wayResolved == ReportInstance.ResolveType.TIMEOUT ||
                callConv3.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION)
            {
                // NONEYET, TIMEOUT and NOREACTION take this branch. The report base is created
                // first, then the bombt and bomb elements are deactivated, then executeBombEffect
                // runs on the scene. Any other result skips all of this.
                Singleton<GameManager>.instance.createReportBase(callConv3.reportInstance);
                callConv3.reportInstance.eventScene.getElement("bombt").isActive = false;
                callConv3.reportInstance.eventScene.getElement("bomb").isActive = false;
                callConv3.reportInstance.eventScene.executeBombEffect();
            }

            #region event end

            Debug.LogWarning("TERRORISTS EVENT ENDED!!");

            #endregion
        }
    }
}
