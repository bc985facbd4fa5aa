using System;
using System.Collections.Generic;
using UnityEngine;
using Call911.General;
using Call911.Follower;
using Call911.GameLogic;
using Call911.Managers;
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

		/// <summary>
		/// Moves the report onto the road node nearest the position.
		/// </summary>
		public void setNearestPossiblePosition(Vector3 position) {
			transform.position = AstarPath.active.graphs[0].GetNearest(position, null, null).clampedPosition;
			GetComponent<GroundFollower>().setAttached();
		}

		/// <summary>
		/// Shows the report in the report panel and brings the camera over it.
		/// </summary>
		public void showAndFollow() {
			GameManager.instance.showReportPanel(reportInstance);
			Transform view = Camera.main.transform;
			view.position = new Vector3(transform.position.x, transform.position.y, view.position.z);
		}
	}
}
