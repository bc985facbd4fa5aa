/*
 * Fills a city's header from an XML subtree of node and tag elements. It takes the node's id,
 * copies the country, population, region and is_in tags into fields, and records every tag's k/v
 * pair in tags.
 */
using System;
using System.Xml;
using System.Text;
using Assets.Scripts.General;


public class CityHeaderData{
	public string Country;
	public int population;
	public string id;
	public string region;
	public string name;
	public string is_in;
	internal int roadLevel;
	internal int cityLevel;
	public string message;
	public string country;
    public NiceDictionary<string, string> tags = new NiceDictionary<string, string>();
	
	
	internal void parseFromSubtree(XmlReader inner){
		// Reads the reader to its end, so the caller must pass a reader limited to one node's
		// subtree.
		while (inner.Read()) {
			if(inner.Name != String.Empty){
				// The NodeType check skips the closing node tag, which has no id attribute.
				if(inner.Name == "node" && inner.NodeType == XmlNodeType.Element){
					this.id = inner.GetAttribute("id");
				}
				if(inner.Name == "tag"){
					string key = inner.GetAttribute("k");
					if(key == "country"){
						this.Country = inner.GetAttribute("v");
					}else if(key == "population"){
						try {
							StringBuilder sb = new StringBuilder ();
							// Keeps only the digits, so "12,500" becomes 12500. If no digits
							// remain or the number overflows, an exception is thrown and
							// population keeps its previous value.
							foreach(char c in inner.GetAttribute("v").ToCharArray()){
								if(char.IsDigit(c)){
									sb.Append (c);
								}
							}
							this.population = Convert.ToInt32(sb.ToString ());
						} catch(Exception){
						}
					}else if(key == "region"){
						this.region = inner.GetAttribute("v");
					}else if(key == "is_in"){
						this.is_in = inner.GetAttribute("v");
					}
					// Every tag is recorded here, including the ones already copied into fields
					// above.
					this.tags.Add(inner.GetAttribute("k"),inner.GetAttribute("v"));
				}
			}
		}
		return;
	}
}
