namespace Call911.General
{
	/// <summary>
	/// Something on the map that can be attacked (BaseLivingThing).
	/// </summary>
	public interface IActor
	{
	}
}
