/*
 * Shows the player's reputation in this object's Text: Start reads localized labels once, and each
 * Update rewrites the text with the reputation label followed by the current statistics value.
 */
using UnityEngine;
using Call911.General;
using Call911.Managers;
using UnityEngine.UI;
using LocalizationEditor;

public class InfoPanel : MonoBehaviour
{
	private string cash;
	private string resolved;
	private string reputation;
	// Use this for initialization
	void Start()
	{
		cash = LEManager.Get("game.duty.statistics.cash");
		resolved = LEManager.Get("game.duty.statistics.resolved");
		reputation = LEManager.Get("game.duty.statistics.reputation_mobile");
	}
	
	// Update is called once per frame
	void Update()
	{
		GetComponent<Text>().text = reputation
			+ Singleton<GameManager>.instance.levelData.statistics.reputation;
	}
}
