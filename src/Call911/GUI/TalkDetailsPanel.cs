using System;

namespace Call911.GUI
{
	/// <summary>
	/// The conversation part of the report window: the caller's lines and the option buttons.
	/// </summary>
	public class TalkDetailsPanel : DetailsPanel
	{
		public void optionChosen(ConversationElement element) {
			// Running the conversation is the calls issue's work.
			throw new NotImplementedException();
		}

		public void actionSetLocation() {
			// Locating the caller and placing the report comes with the calls issue.
			throw new NotImplementedException();
		}
	}
}
