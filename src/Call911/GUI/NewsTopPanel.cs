using UnityEngine;
using UnityEngine.UI;
using Call911.Police;

namespace Call911.GUI
{
	/// <summary>
	/// News ticker of the top panel: the last line a unit reported on the radio.
	/// </summary>
	public class NewsTopPanel : MonoBehaviour
	{
		public void clear()
		{
			GetComponent<Text>().text = string.Empty;
		}

		public void addNewText(PoliceBase from, string text)
		{
			GetComponent<Text>().text = text;
		}
	}
}
