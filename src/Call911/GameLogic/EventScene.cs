using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Call911.Managers;
using Call911.Report;

namespace Call911.GameLogic
{
	/// <summary>
	/// On-site state of one report: its elements (criminals, injured, fires, ...) and the squads
	/// there.
	/// </summary>
	public class EventScene
	{
		public ReportInstance reportInstance;
		/// <summary>
		/// The report on the map; null until placed.
		/// </summary>
		public ReportBase reportBase;
		public Dictionary<string, EventElement> elements = new Dictionary<string, EventElement>();

		List<PoliceSquad> squads = new List<PoliceSquad>();

		public EventScene() {
		}

		/// <summary>
		/// An id already taken (two injured officers of one name) gets a number: "id 2", "id 3", ...
		/// </summary>
		public void addElement(string id, EventElement element) {
			string key = id;
			for (int n = 2; elements.ContainsKey(key); n++)
				key = id + " " + n;
			elements.Add(key, element);
			element.id = key;
		}

		public EventElement getElement(string id) {
			return elements[id];
		}

		public void removeElement(EventElement element) {
			elements.Remove(element.id);
		}

		/// <summary>
		/// Active elements of type T.
		/// </summary>
		public int countType<T>() {
			int count = 0;
			foreach (EventElement element in elements.Values) {
				if (element is T && element.isActive)
					count++;
			}
			return count;
		}

		public List<PoliceSquad> getSquads() {
			return squads;
		}

		public void addSquad(PoliceSquad squad) {
			if (!squads.Contains(squad))
				squads.Add(squad);
			squad.members.ForEach(member => member.getBehavior().scene = this);
		}

		public void removeSquad(PoliceSquad squad) {
			squads.Remove(squad);
			squad.members.ForEach(member => member.getBehavior().leaveReport());
		}

		public void removeAll() {
			squads.Clear();
		}

		/// <summary>
		/// One frame with units on site: the elements act, then each member works the first element
		/// he can (or fights), and the report is resolved once nothing is left to do.
		/// </summary>
		public void work() {
			if (squads.Count == 0)
				return;
			foreach (EventElement element in elements.Values.ToArray())
				element.onSite(GameManager.instance.getGameTimeDelta());
			foreach (PoliceSquad squad in squads.ToArray()) {
				foreach (TeamMember member in squad.members.ToArray()) {
					if (reportInstance.wayResolved != ReportInstance.ResolveType.NONEYET)
						return;
					member.tryToResolve(elements.Values.FirstOrDefault(e => e.isWorkable() && member.getBehavior().getEfficiencyFor(e.getCode()) > 0f));
					checkResolved(member);
				}
			}
		}

		/// <summary>
		/// With no element left to work on the report is resolved (GameManager.finishReport) and the
		/// units here go back (PoliceBase.reportFinished).
		/// </summary>
		public void checkResolved(TeamMember member) {
			if (reportInstance.wayResolved != ReportInstance.ResolveType.NONEYET || elements.Values.Any(e => e.isActive && e.getCode() != null))
				return;
			GameManager.instance.finishReport(reportBase, ReportInstance.ResolveType.RESOLVED);
			foreach (PoliceSquad squad in squads.ToArray())
				MemberBehavior.unitOf(squad).reportFinished();
		}

		/// <summary>
		/// The bomb goes off: the camera shakes and every officer here loses 70 health points,
		/// which leaves him injured (under the 50 a member needs to work) past the duty's recovery.
		/// </summary>
		public void executeBombEffect() {
			CameraWork.instance.GetComponentInChildren<Animator>().Play("CamShake");
			foreach (PoliceSquad squad in squads.ToArray())
				squad.members.ToList().ForEach(member => { member.fighter.healthPoints -= 70f; member.notifyInjuried(); });
		}
	}
}
