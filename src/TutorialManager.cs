using System;
using Call911.General;

/// <summary>
/// Tutorial steps, advanced by the player's actions.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	public enum TUTORIALACTION
	{
		SEND,
		UNITSENT,
		SENTWRONG
	}

	public void notifyAction(TUTORIALACTION action)
	{
		// The tutorial's steps are a later job, still to be worked out.
		throw new NotImplementedException();
	}
}
