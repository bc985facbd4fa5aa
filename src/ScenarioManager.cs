using UnityEngine;
using Call911.General;
using Call911.GameLogic;

/// <summary>
/// Only static state lives here, so the singleton instance itself holds no data.
/// </summary>
public class ScenarioManager : Singleton<ScenarioManager> {	
	
	//Has the user already been displayed/seen the city unlock scene
	public static bool canShowUnlockedCity;
}
