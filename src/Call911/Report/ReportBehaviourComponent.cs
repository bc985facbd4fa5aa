using System;
using Call911.General;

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

		public void startResolving() {
			// The on-site resolution (members working on the scene elements) is a later issue.
			throw new NotImplementedException();
		}
	}
}
