/*
 * Keeps one PlayerProfile in a static field that other code reads. At Start it loads
 * PlayerProfile.xml from the persistent data path, or builds and saves a new profile when that
 * file is absent. After deserializing, if GameContent reports isELMDLC, Load compares the saved
 * campaign level list by city id against the lists from CreateScenario(true) and
 * CreateScenario(false). When the saved list matches the false list but not the true one, it is
 * replaced with the true list and saved. isScenarioDifferent reads profileInstance, so Load or
 * createNewPlayerProfile must set it first.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using Call911.General;
using Call911.GameLogic;

public class PlayerProfileManager : Singleton<PlayerProfileManager> {

	public static PlayerProfile profileInstance;

	void Start () {
		//Load the playerprofile 
		if (File.Exists (Application.persistentDataPath + "/PlayerProfile.xml")) {
			Load(Application.persistentDataPath + "/PlayerProfile.xml");
		} else {
			createNewPlayerProfile();
		}
	}
		
	public void Load(string path){
		Debug.Log("Loading PlayerProfile from: " + path);

		//Load XML to memory
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));
		// The reader and stream are closed in the finally block even when deserialization throws.
		FileStream stream = new FileStream(path, FileMode.Open);
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(stream, settings);
		try {
			profileInstance = serializer.Deserialize(reader) as PlayerProfile;
		} finally {
			reader.Close();
			stream.Close();
		}

		if (GameContent.instance.isELMDLC()){
			//reset the scenario
			List<Scenario> scenarioList = profileInstance.CreateScenario(true);
			// Example: if the saved cities are A,B, the true list gives C,D and the false list
			// gives A,B, the first check is true and the second is false, so the list is replaced.
			if (isScenarioDifferent(scenarioList) && !isScenarioDifferent(profileInstance.CreateScenario(false))){
				//We are in ELM, but the scenario is the base scenario, we need to change it back to ELM
				//Re-generate and overwrite current scenario
				profileInstance.campaign.levelList = scenarioList;
				profileInstance.Save();
			}
		}

	}

	bool isScenarioDifferent(List<Scenario> scenarioList){
		bool isDifferent = false;
		// Lists of different lengths count as different without comparing ids; lists of equal
		// length are compared pairwise in order.
		if (profileInstance.campaign.levelList.Count == scenarioList.Count) {
			for(int i = 0; i < profileInstance.campaign.levelList.Count; i++){
				if (profileInstance.campaign.levelList[i].cityId != scenarioList[i].cityId){
					isDifferent = true;
					break;
				}
			}
		}else{
			isDifferent = true;
		}
		return isDifferent;
	}

	/// <summary>
	/// A null achievementsList keeps whatever achievementList the new PlayerProfile starts with.
	/// </summary>
	internal void createNewPlayerProfile(List<Achievement> achievementsList=null){
		profileInstance = new PlayerProfile();
		profileInstance.campaign.levelList = profileInstance.CreateScenario(GameContent.instance.isELMDLC());

		if (achievementsList != null){
			profileInstance.achievementList = achievementsList;
		}

		profileInstance.Save();
	}

}
