using UnityEngine;
using Call911.GameLogic;
using Call911.GUI;

/// <summary>
/// The button that rings with an incoming call (GameManager.newCallButton); a click answers it
/// in the report window.
/// </summary>
public class NewCallButton : MonoBehaviour
{
	public ReportWindow reportWindow;
	/// <summary>
	/// The call ringing or being talked, null before the first.
	/// </summary>
	public Conversation conversation;

	public void newCall(Conversation conversation)
	{
		this.conversation = conversation;
		conversation.rolling = true;
		gameObject.SetActive(true);
	}

	public void answer()
	{
		gameObject.SetActive(false);
		reportWindow.Show();
		reportWindow.talkDetailsPanel.configurePanel(reportWindow);
		reportWindow.talkDetailsPanel.setConversation(conversation);
	}
}
