using UnityEngine;
using Call911.General;
using Call911.Managers;
using System.Collections.Generic;

namespace Call911.GameLogic
{
	public class ScenarioEndConditions
	{
		public float reputationBorder = 0.0f;
		public int requiredAmount = 0;
		public int requiredCallsNumber;
		public List<string> necessaryCalls = new List<string>();

		public ScenarioEndConditions ()
		{
		}

		public bool checkReputation()
		{
			// A border of 0 disables the check.
			if (reputationBorder != 0.0f && GameManager.instance.levelData.globalStatistics.reputation < reputationBorder)
			{
				return false;
			}
			return true;
		}

		//when "D" duty ends, reqNumber should exceed "N" of X "callIDs"
		/*if duty has [callIDs] and haven't resolved [reqCalls] of them -> game over
		 * else continue playing
		 * so to fail, user has to: not get any of required calls or have inssuficient number of resolved reqCalls*/
		public bool checkCallsFailed() {
			int resolved = 0;
			int foundRequiredCalls = 0;
			foreach (ReportInstance ri in GameManager.instance.levelData.statistics.removedReports) {
				if (ri.conversation != null) {
					foreach (string callID in this.necessaryCalls) {
						if (ri.conversation.id == callID) {
							++foundRequiredCalls;
							if (ri.wayResolved == ReportInstance.ResolveType.RESOLVED) {
								++resolved;
							}
						}
					}
				}
			}
			
			// Passes when none of the required calls reached the report history, so the player
			// fails only after getting at least one and resolving too few. A call id listed twice
			// in necessaryCalls counts twice.
			return resolved < this.requiredCallsNumber && foundRequiredCalls > 0;
		}
	}
}
