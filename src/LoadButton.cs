using UnityEngine;
using UnityEngine.UI;

public class LoadButton : MonoBehaviour {

	// Use this for initialization
	private void  Awake()
	{
		// Needs a Button on the same GameObject, or the lookup fails.
		this.gameObject.GetComponent<Button>().onClick.AddListener(loadGame); 
	}	
	
	public void loadGame()
	{
		// The path is relative to the working directory and is the Assets folder.
		if (System.IO.File.Exists("Assets/Resources/" + "saveLevelData.txt"))
		{
			// Taken as the level's save, which the reloaded Game scene reads.
			System.IO.File.Copy("Assets/Resources/" + "saveLevelData.txt", Call911.GameLogic.LevelData.savePath(), true);
			Application.LoadLevel("Game");
		}
	}
}
