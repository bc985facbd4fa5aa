namespace Call911
{
	/// <summary>
	/// One line of a call's dialog (id, texten, properties as in the call XML).
	/// </summary>
	public class ConversationElement : GameLogic.ComplexEditorElement
	{
		/// <summary>
		/// Tag name of the line in the dialog node.
		/// </summary>
		public string type;
		/// <summary>
		/// Option already used (or deactivated for a scripted variant).
		/// </summary>
		public bool wasClicked;

		public string getButtonText() {
			return text;
		}
	}
}
