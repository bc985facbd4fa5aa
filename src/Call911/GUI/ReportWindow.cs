using Call911.Managers;

namespace Call911.GUI
{
	/// <summary>
	/// The report window; its details panels dock into it (DetailsPanel.configurePanel).
	/// </summary>
	public class ReportWindow : BaseWindow
	{
		public TalkDetailsPanel talkDetailsPanel;

		/// <summary>
		/// The call-all button: every free unit goes to the report shown; none while the caller is
		/// still being located (no report on the map yet).
		/// </summary>
		public void callAll()
		{
			if (GameManager.instance.DisplayedReport != null)
				GameManager.instance.gameEvents.RaiseOnNewReport(GameManager.instance.DisplayedReport.eventScene.reportBase);
		}

		public override void Hide()
		{
			GameManager.instance.DisplayedReport = null;
			base.Hide();
		}
	}
}
