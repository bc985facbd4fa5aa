using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		/// What passes a career level; null in a free game.
		/// </summary>
		public ScenarioEndConditions endConditions;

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
		/// Career/, Stories/ or FreeGames/&lt;cityID&gt;.xml under the persistent data path.
		/// </summary>
		public static string savePath()
		{
			string folder = careerMode ? (careerShort ? "Stories" : "Career") : "FreeGames";
			return Application.persistentDataPath + "/" + folder + "/" + Preferences.cityID + ".xml";
		}

		/// <summary>
		/// The city's save, else its base save Resources/Scenarios/&lt;cityID&gt;, else a new level.
		/// </summary>
		public static LevelData Load()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
			TextAsset baseSave = Resources.Load<TextAsset>("Scenarios/" + Preferences.cityID);
			LevelData ld;
			if (File.Exists(savePath())) {
				using (StreamReader reader = new StreamReader(savePath())) {
					ld = (LevelData)serializer.Deserialize(reader);
				}
			} else if (baseSave != null) {
				ld = (LevelData)serializer.Deserialize(new StringReader(baseSave.text));
			} else {
				return newLevel();
			}
			// The links back from vehicles, members, equipment and fighters are not saved.
			foreach (PoliceSquad squad in ld.squads) {
				squad.vehicles.ForEach(v => v.assignedTo = squad);
				squad.members.ForEach(m => m.assignedTo = squad);
			}
			foreach (TeamMember member in ld.squads.SelectMany(sq => sq.members).Concat(ld.unassignedPoliceman)) {
				if (member.equipment1 != null) member.assignEquipmentToMember(member.equipment1);
				if (member.equipment2 != null) member.assignEquipmentToMember(member.equipment2);
				member.fighter.owner = member;
			}
			return ld;
		}

		/// <summary>
		/// Starting cash, the base game's vehicles and equipment in the shop, a few recruits and one
		/// full squad per service (its cheapest vehicle).
		/// </summary>
		static LevelData newLevel()
		{
			LevelData ld = new LevelData();
			ld.cash = 100000;
			ld.reportTimesMin = 30;
			ld.reportTimesMax = 60;
			ld.callTimesMin = 30f;
			ld.callTimesMax = 60f;
			List<PoliceVehicleType> vehicles = GameContent.instance.allTypeVehicle.Values.Where(v => v.dlc == string.Empty).OrderBy(v => v.price).ToList();
			ld.buyableVehicle = vehicles.Select(v => v.id).ToList();
			// The add-on items are added by GameContent.getUnlockedEquipment.
			ld.buyableEquipent = new List<string> { "e_tonfa", "e_pistol", "e_rifle", "e_vest", "e_firstmedkit", "e_techtools", "e_terminal" };
			ld.recruitablePoliceman = new List<TeamMember> { new Policeman(), new Policeman(), new Policeman(), new Medic(), new Medic(), new Fireman(), new Fireman() };
			foreach (string service in new[] { "police", "medical", "fire" }) {
				ld.squads.Add(ld.generateUnassignedRandomSquad(vehicles.First(v => v.type == service).id));
			}
			return ld;
		}

		/// <summary>
		/// Saves to savePath().
		/// </summary>
		public void SaveXML()
		{
			Save(savePath());
		}

		public void Save(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (StreamWriter writer = new StreamWriter(path)) {
				serializer.Serialize(writer, this);
			}
		}
	}
}
