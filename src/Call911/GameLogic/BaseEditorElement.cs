/*
 * Base editor element: id and text are serialized as XML attributes, with text named texten, while
 * the internal comment field is not serialized.
 */
namespace Call911.GameLogic{
	using System.Xml.Serialization;
	

	public class BaseEditorElement{


		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string id;
		
		[System.Xml.Serialization.XmlAttributeAttribute("texten")]
		public string text;
		
		internal string comment;
		
		public BaseEditorElement(){
		}
	}
}
