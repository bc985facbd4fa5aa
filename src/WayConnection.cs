/// <summary>
/// A road from one WayNode to the next; cost is its length in metres.
/// </summary>
public class WayConnection
{
	public WayNode to;
	public uint cost;
}
