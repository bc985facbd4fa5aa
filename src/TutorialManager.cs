using UnityEngine.UI;
using Call911.General;
using LocalizationEditor;

/// <summary>
/// Tutorial steps, advanced by the player's actions.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	public Text hint;

	public enum TUTORIALACTION
	{
		SEND,
		UNITSENT,
		SENTWRONG
	}

	/// <summary>
	/// While the tutorial is on, the action's hint shows (tutorial.SEND, .UNITSENT, .SENTWRONG).
	/// </summary>
	public void notifyAction(TUTORIALACTION action)
	{
		if (Preferences.showTutorial)
			hint.text = LEManager.Get("tutorial." + action);
	}
}
