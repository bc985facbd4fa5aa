namespace Call911.GameLogic
{
	/// <summary>
	/// Something shown on the report's on-site panel.
	/// </summary>
	public interface IOnSiteElement
	{
	}
}
