/*
 * Adds three string settings to the base editor element, elementProperties, actionOnEnd and
 * addToAAR, each serialized as an XML attribute named after its field.
 */
namespace Call911.GameLogic{
	using System.Xml.Serialization;
	

	public class ComplexEditorElement : BaseEditorElement{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string elementProperties;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string actionOnEnd;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string addToAAR;
		
		public ComplexEditorElement(){
		}
	}
}
