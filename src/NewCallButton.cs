using System;
using UnityEngine;
using Call911.GameLogic;

/// <summary>
/// The button that rings with an incoming call (GameManager.newCallButton).
/// </summary>
public class NewCallButton : MonoBehaviour
{
	public void newCall(Conversation conversation)
	{
		// The call flow (G4) is still to be worked out.
		throw new NotImplementedException();
	}
}
