using System;
using System.Collections.Generic;
using UnityEngine;
using Call911.General;
using Call911.GameLogic;
using Call911.Police;

namespace Call911.Report
{
	/// <summary>
	/// A report on the city map; its object also carries a follower, a ReportBehaviourComponent
	/// and a ReportVisual.
	/// </summary>
	public class ReportBase : BaseLivingThing
	{
		public ReportInstance reportInstance;
		public List<PoliceBase> assignedTeams = new List<PoliceBase>();

		private ReportBehaviourComponent reportBehaviour;

		public ReportBehaviourComponent behaviour
		{
			get { return gameObject.GetReference(ref reportBehaviour); }
		}

		public void addAssigned(PoliceBase team) {
			if (!assignedTeams.Contains(team))
				assignedTeams.Add(team);
		}

		public List<PoliceSquad> getTeamsOnSite() {
			return reportInstance.eventScene.getSquads();
		}

		public void setNearestPossiblePosition(Vector3 position) {
			// Snapping to the road graph comes with the map work of a later issue.
			throw new NotImplementedException();
		}

		public void showAndFollow() {
			// Selecting the report and following it with the camera comes with a later issue.
			throw new NotImplementedException();
		}
	}
}
