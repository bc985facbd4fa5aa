using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Call911.GameLogic
{
	/// <summary>
	/// One city's game state, saved with XmlSerializer. The statics say how the level was started.
	/// </summary>
	public class LevelData
	{
		/// <summary>
		/// Career (true) or free game (false).
		/// </summary>
		public static bool careerMode;
		/// <summary>
		/// The short "story" career: saved in Stories/, only scripted calls.
		/// </summary>
		public static bool careerShort;

		public int cash;
		public Statistics statistics = new Statistics();
		public Statistics globalStatistics = new Statistics();

		public List<PoliceSquad> squads = new List<PoliceSquad>();
		public List<TeamMember> unassignedPoliceman = new List<TeamMember>();
		public List<TeamMember> recruitablePoliceman = new List<TeamMember>();
		public List<PoliceVehicleInstance> unassignedVehicle = new List<PoliceVehicleInstance>();
		public List<EquipmentInstance> unassignedEquipent = new List<EquipmentInstance>();
		public List<InfrastructureInst> infrastructure = new List<InfrastructureInst>();
		public List<string> buyableVehicle = new List<string>();
		public List<string> buyableEquipent = new List<string>();

		public List<ReportPop> reportPopularities = new List<ReportPop>();
		public bool reportsNullPopulatities;
		/// <summary>
		/// Seconds between random reports.
		/// </summary>
		public int reportTimesMin, reportTimesMax;
		/// <summary>
		/// Seconds between calls.
		/// </summary>
		public float callTimesMin, callTimesMax;

		public ScenarioConversations scenarioConversations = new ScenarioConversations();
		public string scenarioEventid;
		[XmlIgnore]
		public ScenarioEvent scenarioEvent;

		/// <summary>
		/// A squad of the given vehicle type with every seat taken by a new member of its service;
		/// it is not added to squads.
		/// </summary>
		public PoliceSquad generateUnassignedRandomSquad(string vehicleTypeId)
		{
			PoliceVehicleType vehicleType = GameContent.instance.getVehicleTypeById(vehicleTypeId);
			PoliceSquad squad = new PoliceSquad(this);
			squad.assignVehicle(new PoliceVehicleInstance(vehicleType));
			for (int i = 0; i < vehicleType.teammembersSeats; i++) {
				if (vehicleType.type == "fire")
					squad.assignPoliceman(new Fireman());
				else if (vehicleType.type == "medical")
					squad.assignPoliceman(new Medic());
				else
					squad.assignPoliceman(new Policeman());
			}
			return squad;
		}

		/// <summary>
		/// Saves to Career/, Stories/ or FreeGames/&lt;cityID&gt;.xml under the persistent data path.
		/// </summary>
		public void SaveXML()
		{
			string folder = careerMode ? (careerShort ? "Stories" : "Career") : "FreeGames";
			Save(Application.persistentDataPath + "/" + folder + "/" + Preferences.cityID + ".xml");
		}

		public void Save(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
			using (StreamWriter writer = new StreamWriter(path)) {
				serializer.Serialize(writer, this);
			}
		}
	}
}
