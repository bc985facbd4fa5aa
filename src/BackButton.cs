/*
 * Wires its Button's click to leave the current screen: GameManager.QuitDuty while in duty mode,
 * otherwise QuitManagement.
 */
using UnityEngine;
using Call911.Managers;
using UnityEngine.UI;
using Call911.General;

public class BackButton : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(onClickDo);
	}

	public void onClickDo()
	{
		var gm = Singleton<GameManager>.instance;
		if (gm.dutyMode)
		{
			gm.QuitDuty();
		}
		else
		{
			gm.QuitManagement();
		}
	}
}
