using System;
using UnityEngine;
using Call911.Police;

namespace Call911.GUI
{
	/// <summary>
	/// A unit's row in the units tab.
	/// </summary>
	public class UnitPanel : MonoBehaviour
	{
		// The row's content is part of the HUD job (G11), still to be worked out.

		public void setForunit(PoliceBase unit)
		{
			throw new NotImplementedException();
		}

		public void SetStatus(string text, Sprite icon)
		{
			throw new NotImplementedException();
		}
	}
}
