using System.Globalization;
using System.Xml;
using UnityEngine;

namespace Call911.GameLogic
{
	/// <summary>
	/// A kind of report; read from one child of reportTypes, whose attributes are named as the
	/// fields (icon: sprite under Icons/Reports/) and whose scene child holds its scene.
	/// </summary>
	public class ReportType
	{
		public string id;
		public string name;
		public string type;
		/// <summary>
		/// Weight in the random pick.
		/// </summary>
		public int popularity;
		/// <summary>
		/// Kind of city POI the report needs ("" = none).
		/// </summary>
		public string poi = string.Empty;
		/// <summary>
		/// "" = base game.
		/// </summary>
		public string dlc = string.Empty;
		public float opinionEffect;
		/// <summary>
		/// Chance (0..1) that a passing patrol sees it.
		/// </summary>
		public float visibility;
		/// <summary>
		/// Seconds before the report times out.
		/// </summary>
		public float timeToReact;
		public Sprite iconSprite;
		/// <summary>
		/// The on-site scene of its reports, tagged as a call's scene; null for none.
		/// </summary>
		public XmlElement scene;

		/// <summary>
		/// A call's report type (ScenarioConversations): it counts for reputation as much as the
		/// weightiest random report.
		/// </summary>
		public ReportType() {
			opinionEffect = 5f;
		}

		public ReportType(XmlElement e) {
			id = e.GetAttribute("id");
			name = e.GetAttribute("name");
			type = e.GetAttribute("type");
			popularity = int.Parse(e.GetAttribute("popularity"), CultureInfo.InvariantCulture);
			poi = e.GetAttribute("poi");
			dlc = e.GetAttribute("dlc");
			opinionEffect = float.Parse(e.GetAttribute("opinionEffect"), CultureInfo.InvariantCulture);
			visibility = float.Parse(e.GetAttribute("visibility"), CultureInfo.InvariantCulture);
			timeToReact = float.Parse(e.GetAttribute("timeToReact"), CultureInfo.InvariantCulture);
			iconSprite = Resources.Load<Sprite>("Icons/Reports/" + e.GetAttribute("icon"));
			scene = e["scene"];
		}
	}
}
