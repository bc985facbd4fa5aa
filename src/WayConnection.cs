/// <summary>
/// A road from one WayNode to the next; cost is its length in world units * 1000 (as the road graph's Int3).
/// </summary>
public class WayConnection
{
	public WayNode to;
	public uint cost;
}
