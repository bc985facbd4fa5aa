using System;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;

namespace Call911.Report
{
	public class ReportBehaviourComponent : BaseComponent<ReportBase>
	{
		public const string STATE_WAITING = "WAITING";
		public const string STATE_ONRUN = "ONRUN";

		string state = STATE_WAITING;

		public string getStateName() {
			return state;
		}

		/// <summary>
		/// An ignorable report with no squad on site loses its time to react, and fails at zero.
		/// </summary>
		void Update() {
			ReportInstance report = BaseObject.reportInstance;
			if (!report.ignorable || report.eventScene.getSquads().Count > 0)
				return;
			report.timeLeftToReact -= GameManager.instance.getGameTimeDelta();
			if (report.timeLeftToReact <= 0f)
				GameManager.instance.finishReport(BaseObject, ReportInstance.ResolveType.TIMEOUT);
		}

		public void startResolving() {
			// The on-site resolution (members working on the scene elements) is a later issue.
			throw new NotImplementedException();
		}
	}
}
