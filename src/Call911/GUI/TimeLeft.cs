using System;
using UnityEngine;

namespace Call911.GUI
{
	/// <summary>
	/// Duty clock of the top panel.
	/// </summary>
	public class TimeLeft : MonoBehaviour
	{
		public void clear()
		{
			// The clock is part of the duty job (G3), still to be worked out.
			throw new NotImplementedException();
		}
	}
}
