namespace Call911.GameLogic
{
	/// <summary>
	/// A level's popularity for one report type.
	/// </summary>
	public class ReportPop
	{
		public string id;
		public int pop;
	}
}
