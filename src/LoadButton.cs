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
		}
	}
}
