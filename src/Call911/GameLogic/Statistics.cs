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
		public int reportsFailedTotal;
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

		/// <summary>
		/// Adds a finished duty's counters to these (the level's).
		/// </summary>
		public void addDuty(Statistics duty)
		{
			reputation += duty.reputation;
			dutiesDone++;
			reportsDoneTotal += duty.reportsDoneTotal;
			reportsFailedTotal += duty.reportsFailedTotal;
			criminalsCatched += duty.criminalsCatched;
			injuriedInHospital += duty.injuriedInHospital;
			ticketsGivenTotal += duty.ticketsGivenTotal;
		}
	}
}
