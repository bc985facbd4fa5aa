using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Call911.GameLogic;

/// <summary>
/// Campaign progress and achievements, saved as persistentDataPath/PlayerProfile.xml.
/// </summary>
public class PlayerProfile {

	public Campaign campaign = new Campaign();
	public List<Achievement> achievementList = new List<Achievement>();

	public PlayerProfile() {
	}

	/// <summary>
	/// The campaign cities in order; only the first is unlocked.
	/// </summary>
	public List<Scenario> CreateScenario(bool elm) {
		if (elm) {
			// The ELM add-on's campaign is not known yet.
			throw new NotImplementedException();
		}
		// The ids the code names; each city's base save Resources/Scenarios/<cityId> names its
		// event (SF, WA, Concert). The Protest, Bigfire and Blizzard events have no city yet.
		List<Scenario> levels = new List<Scenario>() {
			new Scenario("San Francisco", "150921582"),
			new Scenario("Washington", "158368533"),
			new Scenario("New York", "61785451")
		};
		for (int i = 1; i < levels.Count; i++) {
			levels[i].locked = true;
		}
		return levels;
	}

	public void Save() {
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));
		using (FileStream stream = new FileStream(Application.persistentDataPath + "/PlayerProfile.xml", FileMode.Create)) {
			serializer.Serialize(stream, this);
		}
	}

	/// <summary>
	/// The achievement with this id; a new one is added when the profile has none yet.
	/// </summary>
	public Achievement getAchivBId(string id) {
		Achievement achievement = achievementList.Find(item => item.id == id);
		if (achievement == null) {
			achievement = new Achievement();
			achievement.id = id;
			achievementList.Add(achievement);
		}
		return achievement;
	}
}
