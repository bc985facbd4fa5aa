using System;
using System.Collections.Generic;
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

		public void addElement(string id, EventElement element) {
			elements.Add(id, element);
			element.id = id;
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
		}

		public void removeSquad(PoliceSquad squad) {
			squads.Remove(squad);
		}

		public void removeAll() {
			squads.Clear();
		}

		public void checkResolved(TeamMember member) {
			// Deciding that the scene is done and finishing the report is the on-site issue's work.
			throw new NotImplementedException();
		}

		public void executeBombEffect() {
			// The explosion's effect on the scene comes with the on-site issue.
			throw new NotImplementedException();
		}
	}
}
