/*
 * On Awake, writes the current level's total tickets given into the Tickets value text.
 */
using UnityEngine;
using UnityEngine.UI;

using Call911.General;
using Call911.Managers;

public class StatisticsPanel : MonoBehaviour {

	void Awake() {
        Transform ticketsGivenPanel = transform.Find("Statistics/Tickets/Value");
        ticketsGivenPanel.GetComponentInChildren<Text>().text = Singleton<GameManager>.instance.levelData.statistics.ticketsGivenTotal.ToString();
	}
}
