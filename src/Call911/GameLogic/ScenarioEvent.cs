/*
 * getEventByID maps event IDs to ScenarioEvent subclasses and returns null for unknown IDs.
 * Subclasses override iterate, spawnChance and generateOnDeploy, whose base versions do nothing or
 * return zero. checkEventSpawn uses spawnChance to decide whether to place a random report from
 * the given types near a hosting report, and waitByGameplayTime waits in game time.
 */
using UnityEngine;
using System.Collections;
using Call911.GameLogic;
using Call911.General;
using System.Collections.Generic;
using Call911.Managers;
using Call911.Report;
using System;

namespace Call911.GameLogic
{

	public class ScenarioEvent {
				
		public int dutyNo;
		public float toStart;
		public bool warningBeforeStart;
		/// <summary>
		/// Subclasses clear it once the event has fired.
		/// </summary>
		internal bool roll=true;//emergency

		public List<int> duties=new List<int>();

		public ScenarioEvent ()
		{			
		}

		public virtual void iterate() {
		}

		public static ScenarioEvent getEventByID(string id) {
			if (id =="event_sf" || id=="event_earthq") {
				return new ScenarioEventSF ();
			} else if (id =="event_wa" || id=="event_bomber") {
				return new ScenarioEventWA();
			} else if (id=="event_riot") {
				return new ScenarioEventProtest ();
			} else if (id=="event_bigfire") {
				return new ScenarioEventBigfire ();
			} else if (id=="event_concert") {
				return new ScenarioEventConcert ();
			} else if (id == "event_blizzard") {
				return new ScenarioEventBlizzard ();
			}
				
			return null;
		}

		public System.Collections.IEnumerator waitByGameplayTime(float sec) {
			// Decrements by game delta each frame, so slowed or paused game time stretches the
			// wait.
			while (((sec-=GameManager.instance.getGameTimeDelta()))>0 ) {
				yield return null;
			}
		}

		public void checkEventSpawn( ReportInstance hostingEvent, string[] eventsTypes) {
			// Random.value lies in 0..1, so a chance of 0.3 fires about 30% of the time and the
			// base chance of 0 never fires.
			if(spawnChance (hostingEvent)>UnityEngine.Random.value){
				ReportInstance ri=GameManager.instance.reportGenerator.newReportByID(eventsTypes [UnityEngine.Random.Range (0, eventsTypes.Length)]);
				ri.randomizeLocationNearSimple (hostingEvent, 0.008f);
				ReportBase r=GameManager.instance.addReport (ri);
				r.setNearestPossiblePosition( r.transform.position);
			}

		}

		public virtual float spawnChance(ReportInstance hostingEvent) {
			return 0;
		}

		public virtual void generateOnDeploy() {
		}

	}
}
