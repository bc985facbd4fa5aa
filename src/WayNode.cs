using System.Collections.Generic;

/// <summary>
/// A road node of the city map; id is its index in CityData.wayNodes.
/// </summary>
public class WayNode
{
	public int id;
	public double lat, lon;
	public List<WayConnection> neighbours = new List<WayConnection>();
}
