using System;
using UnityEngine;

namespace Call911.Police
{
	/// <summary>
	/// The unit's look on the map: status icon, siren, seats and speech bubble.
	/// </summary>
	public class PoliceVisual : MonoBehaviour
	{
		public SpriteRenderer statusIcon;

		// Siren, seats and bubble are part of the unit job (G7), still to be worked out.

		public void setSyreneBlue()
		{
			throw new NotImplementedException();
		}

		public void setSyreneRed()
		{
			throw new NotImplementedException();
		}

		public void setSyreneNone()
		{
			throw new NotImplementedException();
		}

		public void setSeatsTaken(int seats)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the text in the unit's speech bubble for the given seconds.
		/// </summary>
		public void SetText(string text, int seconds)
		{
			throw new NotImplementedException();
		}
	}
}
