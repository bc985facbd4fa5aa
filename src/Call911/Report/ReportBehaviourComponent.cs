using System;
using System.Linq;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Follower;

namespace Call911.Report
{
	public class ReportBehaviourComponent : BaseComponent<ReportBase>
	{
		public const string STATE_WAITING = "WAITING";
		public const string STATE_ONRUN = "ONRUN";
		public const string STATE_RESOLVING = "RESOLVING";

		/// <summary>
		/// World units a second of a report running away, a little slower than a patrol car.
		/// </summary>
		const float RUN_SPEED = 15f;

		string state = STATE_WAITING;
		bool runs;

		public string getStateName() {
			return state;
		}

		/// <summary>
		/// Whether a criminal of the scene runs away once a unit is sent (EventCriminal.runChance).
		/// </summary>
		void Start() {
			runs = BaseObject.reportInstance.eventScene.elements.Values.OfType<EventCriminal>().Any(c => UnityEngine.Random.value < c.runChance);
		}

		/// <summary>
		/// Once resolving, the units on site work the scene. An ignorable report with no squad on
		/// site loses its time to react, and fails at zero.
		/// </summary>
		void Update() {
			ReportInstance report = BaseObject.reportInstance;
			if (runs && state == STATE_WAITING && BaseObject.assignedTeams.Count > 0)
				runAway();
			if (state == STATE_RESOLVING)
				report.eventScene.work();
			if (!report.ignorable || report.eventScene.getSquads().Count > 0)
				return;
			report.timeLeftToReact -= GameManager.instance.getGameTimeDelta();
			if (report.timeLeftToReact <= 0f)
				GameManager.instance.finishReport(BaseObject, ReportInstance.ResolveType.TIMEOUT);
		}

		/// <summary>
		/// The report drives off along the roads, from one random road node to the next, till a unit
		/// catches it.
		/// </summary>
		void runAway() {
			state = STATE_ONRUN;
			GroundFollower runner = GetComponent<GroundFollower>();
			WayNode[] nodes = GameManager.instance.cityData.wayNodes;
			WayNode to = nodes[UnityEngine.Random.Range(0, nodes.Length)];
			runner.speed = RUN_SPEED;
			runner.setAttached();
			runner.GoTo(GameManager.instance.latLonToVect(to.lat, to.lon), runAway);
		}

		/// <summary>
		/// A unit has arrived (or caught the report, which stops).
		/// </summary>
		public void startResolving() {
			state = STATE_RESOLVING;
			GetComponent<GroundFollower>().myPath = null;
		}
	}
}
