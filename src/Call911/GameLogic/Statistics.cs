using System.Collections.Generic;
using System.Xml.Serialization;

namespace Call911.GameLogic
{
	/// <summary>
	/// Counters of one duty (LevelData.statistics) or of the whole level (globalStatistics).
	/// </summary>
	public class Statistics
	{
		public float reputation;
		public int dutiesDone;
		public int reportsDoneTotal;
		public int criminalsCatched;
		public int injuriedInHospital;
		public int ticketsGivenTotal;

		/// <summary>
		/// Reports finished in this duty.
		/// </summary>
		[XmlIgnore]
		public List<ReportInstance> removedReports = new List<ReportInstance>();
		[XmlIgnore]
		public List<TeamMemberEvent> teamMemberEvents = new List<TeamMemberEvent>();

		public void addTeamMemberEvent(TeamMember member, TeamMemberEvent.TeamMemberEventType type)
		{
			teamMemberEvents.Add(new TeamMemberEvent(member, type));
		}
	}
}
