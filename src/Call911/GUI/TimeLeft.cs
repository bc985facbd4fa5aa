using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;

namespace Call911.GUI
{
	/// <summary>
	/// Duty clock of the top panel: minutes and seconds of duty left.
	/// </summary>
	public class TimeLeft : MonoBehaviour
	{
		public void clear()
		{
			GetComponent<Text>().text = string.Empty;
		}

		void Update()
		{
			if (GameManager.instance.dutyMode) {
				int seconds = (int)GameManager.instance.timeLeft;
				GetComponent<Text>().text = seconds / 60 + ":" + (seconds % 60).ToString("00");
			}
		}
	}
}
