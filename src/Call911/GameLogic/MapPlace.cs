namespace Call911.GameLogic
{
	/// <summary>
	/// A point of the city map (station, hospital, park...).
	/// </summary>
	public class MapPlace
	{
		public double lat, lon;
	}
}
