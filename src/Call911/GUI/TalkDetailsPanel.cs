using UnityEngine;
using UnityEngine.UI;
using Call911.GameLogic;
using Call911.Managers;

namespace Call911.GUI
{
	/// <summary>
	/// The conversation part of the report window: the lines said so far and a button for each
	/// question not yet asked. Dialog lines play in order up to a question; a chosen question plays
	/// the lines after it. A line whose actionOnEnd is "setLocation" locates the caller (the window
	/// then shows the call's report); the call ends when no question is left or the window closes.
	/// </summary>
	public class TalkDetailsPanel : DetailsPanel
	{
		public Text talk;
		public Transform options;
		public TalkButton optionPrefab;
		public AddressPanel addressPanel;

		Conversation conversation;

		public void setConversation(Conversation conversation) {
			OnDisable();
			this.conversation = conversation;
			conversation.reportInstance.reportWindow = mainFrame;
			talk.text = string.Empty;
			addressPanel.setLocalizer();
			playFrom(0);
		}

		public void optionChosen(ConversationElement element) {
			element.wasClicked = true;
			say(element);
			playFrom(conversation.elements.IndexOf(element) + 1);
		}

		void playFrom(int idx) {
			for (; idx < conversation.elements.Count && conversation.elements[idx].type != "question"; idx++)
				say(conversation.elements[idx]);

			foreach (Transform option in options)
				Destroy(option.gameObject);
			bool asked = true;
			foreach (ConversationElement element in conversation.elements) {
				if (element.type == "question" && !element.wasClicked) {
					Instantiate(optionPrefab, options).setOption(element, this);
					asked = false;
				}
			}
			if (asked)
				conversation.end();
		}

		void OnDisable() {
			if (conversation != null) {
				conversation.end();
				conversation.reportInstance.reportWindow = null;
			}
		}

		void say(ConversationElement element) {
			talk.text += element.getButtonText() + "\n";
			if (element.actionOnEnd == "setLocation")
				actionSetLocation();
		}

		public void actionSetLocation() {
			GameManager.instance.newCallAnswered(conversation);
			addressPanel.setAddress(conversation.reportInstance);
			GameManager.instance.DisplayedReport = conversation.reportInstance;
		}
	}
}
