using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using UnityEngine;
using Call911.Assets;
using Call911.GameLogic;

/// <summary>
/// Roads, bounds and places of the current city, read from
/// persistentDataPath/Maps/&lt;Preferences.cityID&gt;.xml:
/// <code>
/// &lt;osm&gt;
///   &lt;node id="1" version="3.4"/&gt;                       map version (read by the menu)
///   &lt;city&gt;&lt;node id="150921582"/&gt;&lt;tag k="name" v="City"/&gt;...&lt;/city&gt;   (read by the menu)
///   &lt;node id="10" lat="52.2301" lon="21.0102"/&gt;        road nodes
///   &lt;way&gt;&lt;nd ref="10"/&gt;&lt;nd ref="11"/&gt;...&lt;tag k="name" v="Main Street"/&gt;&lt;/way&gt;
///   &lt;poi type="police|hospital|fire|building|park|..." lat="..." lon="..."/&gt;
/// &lt;/osm&gt;
/// </code>
/// Consecutive nodes of a way are joined both ways.
/// </summary>
public class CityData
{
	/// <summary>
	/// World units spanned by the longer side of the city.
	/// </summary>
	private const double WORLD_SIZE = 400d;
	/// <summary>
	/// Prefab of the route line (a RoadScript).
	/// </summary>
	private const string PATH_LINE_PREFAB = "PathLine";

	public WayNode[] wayNodes;
	/// <summary>
	/// Bounds of the road nodes: x = longitude, y = latitude.
	/// </summary>
	public double xmin, xmax, ymin, ymax;
	/// <summary>
	/// World units per degree.
	/// </summary>
	public double lonFactor, latFactor;
	/// <summary>
	/// Places by poi type.
	/// </summary>
	public Dictionary<string, List<MapPlace>> POIs = new Dictionary<string, List<MapPlace>>();

	/// <summary>
	/// Street name of each way node, null where no named way passes.
	/// </summary>
	private string[] wayNames;

	public void LoadMapOpt()
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(Application.persistentDataPath + "/Maps/" + Preferences.cityID + ".xml");
		XmlElement root = doc.DocumentElement;

		Dictionary<string, WayNode> byId = new Dictionary<string, WayNode>();
		List<WayNode> nodes = new List<WayNode>();
		foreach (XmlElement n in root.SelectNodes("node[@lat]")) {
			WayNode wn = new WayNode();
			wn.id = nodes.Count;
			wn.lat = parse(n, "lat");
			wn.lon = parse(n, "lon");
			byId[n.GetAttribute("id")] = wn;
			nodes.Add(wn);
		}
		wayNodes = nodes.ToArray();
		wayNames = new string[wayNodes.Length];

		xmin = nodes.Min(n => n.lon);
		xmax = nodes.Max(n => n.lon);
		ymin = nodes.Min(n => n.lat);
		ymax = nodes.Max(n => n.lat);
		// Same scale both ways, so the map keeps its shape.
		double cos = Math.Cos((ymin + ymax) / 2d * Math.PI / 180d);
		latFactor = WORLD_SIZE / Math.Max(ymax - ymin, (xmax - xmin) * cos);
		lonFactor = latFactor * cos;

		foreach (XmlElement way in root.SelectNodes("way")) {
			XmlElement nameTag = way.SelectSingleNode("tag[@k='name']") as XmlElement;
			WayNode prev = null;
			foreach (XmlElement nd in way.SelectNodes("nd")) {
				WayNode wn = byId[nd.GetAttribute("ref")];
				if (nameTag != null) {
					wayNames[wn.id] = nameTag.GetAttribute("v");
				}
				if (prev != null) {
					connect(prev, wn);
					connect(wn, prev);
				}
				prev = wn;
			}
		}

		foreach (XmlElement poi in root.SelectNodes("poi")) {
			string type = poi.GetAttribute("type");
			if (!POIs.ContainsKey(type)) {
				POIs[type] = new List<MapPlace>();
			}
			POIs[type].Add(new MapPlace { lat = parse(poi, "lat"), lon = parse(poi, "lon") });
		}
	}

	private static double parse(XmlElement e, string attribute)
	{
		return double.Parse(e.GetAttribute(attribute), CultureInfo.InvariantCulture);
	}

	private void connect(WayNode from, WayNode to)
	{
		// In the road graph's units (world * 1000), which its A* heuristic measures in.
		double dy = (to.lat - from.lat) * latFactor * 1000d;
		double dx = (to.lon - from.lon) * lonFactor * 1000d;
		from.neighbours.Add(new WayConnection { to = to, cost = (uint)Math.Sqrt(dx * dx + dy * dy) });
	}

	/// <summary>
	/// Name of the street nearest to the point, or null when no way has a name.
	/// </summary>
	public string getWayNameFor(double lat, double lon)
	{
		string name = null;
		double best = double.MaxValue;
		foreach (WayNode wn in wayNodes) {
			double dy = (wn.lat - lat) * latFactor;
			double dx = (wn.lon - lon) * lonFactor;
			if (wayNames[wn.id] != null && dx * dx + dy * dy < best) {
				best = dx * dx + dy * dy;
				name = wayNames[wn.id];
			}
		}
		return name;
	}

	/// <summary>
	/// A route line with room for the given number of points.
	/// </summary>
	public RoadScript GetNewNewPathLine(int points)
	{
		RoadScript line = PrefabsDatabase.instance.Spawn(PATH_LINE_PREFAB).GetComponent<RoadScript>();
		line.setRoadSize(points);
		return line;
	}
}
