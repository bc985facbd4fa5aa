using System;
using UnityEngine;
using Call911.Police;

namespace Call911.GUI
{
	/// <summary>
	/// News ticker of the top panel: lines the units report on the radio.
	/// </summary>
	public class NewsTopPanel : MonoBehaviour
	{
		// The ticker's look is part of the HUD job (G11), still to be worked out.

		public void clear()
		{
			throw new NotImplementedException();
		}

		public void addNewText(PoliceBase from, string text)
		{
			throw new NotImplementedException();
		}
	}
}
