namespace Call911.GUI
{
	/// <summary>
	/// The report window; its details panels dock into it (DetailsPanel.configurePanel).
	/// </summary>
	public class ReportWindow : BaseWindow
	{
		public TalkDetailsPanel talkDetailsPanel;
	}
}
