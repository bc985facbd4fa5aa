/*
 * On Awake, hooks the attached Button's click so it saves the current level data through
 * GameManager's SaveXML.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.Managers;
public class SaveButton : MonoBehaviour {
	
	// Use this for initialization
	private void  Awake()
	{
		this.gameObject.GetComponent<Button>().onClick.AddListener(saveGame); 
	}	
	
	public void saveGame()
	{
		Singleton<GameManager>.instance.levelData.SaveXML ();
	}
}
