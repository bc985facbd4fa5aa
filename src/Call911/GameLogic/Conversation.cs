using System.Collections.Generic;
using System.Xml;
using LocalizationEditor;

namespace Call911.GameLogic
{
	/// <summary>
	/// One call: its dialog lines and the report it turns into.
	/// </summary>
	public class Conversation
	{
		public string id;
		/// <summary>
		/// Folder the call XML was read from.
		/// </summary>
		public string loadedFromPath;
		public ReportInstance reportInstance;
		/// <summary>
		/// The call is in progress.
		/// </summary>
		public bool rolling;

		public List<ConversationElement> elements;

		public Conversation(string id, int capacity) {
			this.id = id;
			elements = new List<ConversationElement>(capacity);
		}

		/// <summary>
		/// Reads the lines of the dialog node.
		/// </summary>
		public void loadFrom(XmlElement conversation) {
			foreach (XmlElement line in conversation.SelectSingleNode("dialog").ChildNodes) {
				ConversationElement element = new ConversationElement();
				element.id = line.GetAttribute("id");
				element.type = line.Name;
				element.text = getTextForElem(line, id);
				element.elementProperties = line.GetAttribute("elementProperties");
				element.actionOnEnd = line.GetAttribute("actionOnEnd");
				element.addToAAR = line.GetAttribute("addToAAR");
				elements.Add(element);
			}
		}

		/// <summary>
		/// The call ends; hung up before its report was placed, its result is NOREACTION.
		/// </summary>
		public void end() {
			rolling = false;
			if (reportInstance.eventScene.reportBase == null)
				reportInstance.wayResolved = ReportInstance.ResolveType.NOREACTION;
		}

		public ConversationElement getElementByID(string elementId) {
			return elements.Find(e => e.id == elementId);
		}

		/// <summary>
		/// Text of key call.convId.title (the conversation node) or call.convId.parent.elemId,
		/// else the element's texten.
		/// </summary>
		public static string getTextForElem(XmlElement elem, string convId) {
			string key = elem.Name == "conversation" ? "call." + convId + ".title" : "call." + convId + "." + elem.ParentNode.Name + "." + elem.GetAttribute("id");
			string text = LEManager.Get(key);
			if (text == key)
				return elem.GetAttribute("texten");
			return text;
		}
	}
}
