/*
 * Runs an earthquake during a duty. The first iterate shortens the wait before the next call; once
 * the second scripted call has gone out and no conversation is rolling, toStart counts down in
 * game time, then a sound and camera shake play and report popularities shift. After that, five
 * aftershock reports follow at 1-second intervals, and normal report generation is held back.
 */
using System;
using UnityEngine;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using Assets.Scripts.GameLogic;

namespace Call911.GameLogic
{
	public class ScenarioEventSF : ScenarioEvent
	{
		bool init=true;
		public ScenarioEventSF() {
			dutyNo = 2;
			toStart = 10;
		}
		/// <summary>
		/// Aftershock reports still to spawn.
		/// </summary>
		int spawnevent=5;
		public override void iterate() {
			if (init) {
				GameManager.instance.levelData.scenarioConversations.timeToNextCall = 10;
				init=false;
			}
				if (GameManager.instance.levelData.scenarioConversations.lastCallIDx == 1 && roll && !GameManager.instance.isRollingConversation()) {
					if ((toStart-=GameManager.instance.getGameTimeDelta()) < 0) {
						roll=false;
						GameManager.instance.levelData.scenarioConversations.timeToNextCall = 17.0f;
						Debug.LogWarning("EARTHQUAKE!");
						ScenarioEventBehaviour.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/earthquake2");
						ScenarioEventBehaviour.instance.GetComponent<AudioSource>().Play();
						CameraWork.instance.GetComponentInChildren<Animator>().Play("CamShake");
						GameManager.instance.levelData.scenarioConversations.timeToNextCall = 20;

						foreach (ReportType t in GameManager.instance.reportGenerator.reportTypes.Values) {
							if(t.type=="fire") {
								t.popularity*=7;
							}
							if(t.type=="earthq") {
								t.popularity=40;
							}
							// Runs after the fire multiplier, so a fire type with opinionEffect of
							// 2 or less ends at 3.5 times its popularity: 10 becomes 70, then 35.
							if(t.opinionEffect<=2) {
								t.popularity/=2;
							}
						}
						GameManager.instance.reportGenerator.updatePopularity();
						// toStart is reused as an 8-second delay before the first aftershock.
						toStart=8;
					}
				}

				if (!roll) {
					if ((toStart-=GameManager.instance.getGameTimeDelta()) < 0 && spawnevent>0) {
						toStart=1;
						--spawnevent;
						string[] aftereq=new string[] {
							"rep_collhouse","rep_water","rep_trapped","rep_roaddamage"
						};
						GameManager.instance.addReportByID(aftereq [UnityEngine.Random.Range (0, 4)]);
					}
					// Runs on every iterate after the quake, including after all five aftershocks
					// have spawned.
					GameManager.instance.reportGenerator.timeToNextGeneration+=GameManager.instance.getGameTimeDelta();//no more reports					
				}
		}
		
	}
}
