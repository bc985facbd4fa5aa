/*
 * Report element that serializes to XML as reportElement, using the inherited id and text.
 */
using System.Xml.Serialization;
using Call911.GameLogic;

[System.Xml.Serialization.XmlTypeAttribute(TypeName="reportElement")]
public class AARElement : BaseEditorElement{
	public AARElement(){
	}
	public AARElement(string id, string text){
		this.id = id;
		this.text = text;
	}
}
