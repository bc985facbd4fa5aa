using System;
using System.Collections.Generic;

namespace Call911.GameLogic
{
	/// <summary>
	/// Vehicles and members that go on duty together.
	/// </summary>
	[Serializable]
	public class Squad
	{
		public List<PoliceVehicleInstance> vehicles = new List<PoliceVehicleInstance> ();
		public List<TeamMember> members = new List<TeamMember> ();
		public int squadNo;
		/// <summary>
		/// Name given by the player; null = "Unit n".
		/// </summary>
		public string code;
		/// <summary>
		/// Building the squad starts from; null = a random station.
		/// </summary>
		public MapPlace assignedToPlace;
	}
}
