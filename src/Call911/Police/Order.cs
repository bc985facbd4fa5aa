/*
 * Orders given to a PoliceBase unit. The base order targets Vector3.zero and does nothing on
 * execute or cancel. OrderGoToPlace returns a fixed point, and OrderGoToReport returns the
 * report's position.
 */
using UnityEngine;
using Call911.Report;
using Call911.Police;

namespace Call911.Police
{
	public class Order
	{
		protected PoliceBase assignedTo;

		public Order(PoliceBase assignee) {
			assignedTo = assignee;
		}

		public virtual Vector3 getTargetPlace() {
			return Vector3.zero;
		}

		public virtual void execute() {

		}

		public virtual void cancel() {

		}
	}

	public class OrderGoToReport: Order
	{
		public ReportBase targetReport;

		public OrderGoToReport(ReportBase report, PoliceBase assignee): base(assignee) {
			targetReport = report;
		}

		public override Vector3 getTargetPlace()
		{
			// With no report, the target falls back to the assigned unit's current position.
			if (targetReport == null) {
				return assignedTo.transform.position;
			}
			return targetReport.transform.position;
		}

		public override void execute()
		{
		}
	}

	public class OrderGoToPlace: Order
	{
		private Vector3 target;

		public OrderGoToPlace(Vector3 target, PoliceBase assignee): base(assignee) {
			this.target = target;
		}

		public override Vector3 getTargetPlace()
		{
			return target;
		}

		public override void execute()
		{
		}
	}
}
