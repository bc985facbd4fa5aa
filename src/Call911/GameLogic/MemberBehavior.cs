using System;
using Call911.General;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// What a team member does on site; not saved.
	/// </summary>
	public class MemberBehavior
	{
		public enum MemberState { IDLE, FIGHTING }

		public TeamMember member;
		public MemberState state;
		/// <summary>
		/// Element being resolved, or null.
		/// </summary>
		public EventElement workTarget;
		public Fightable shootTarget;
		/// <summary>
		/// Scene of the report the member is at.
		/// </summary>
		public EventScene scene;
		/// <summary>
		/// Codes the member's service is trained for.
		/// </summary>
		private string[] trainedFor = new string[0];

		public void setParametersPol ()
		{
			trainedFor = new string[] { "CRIMINAL" };
		}

		public void setParametersMed ()
		{
			trainedFor = new string[] { "INJURED", "INJURED.HEAVY" };
		}

		public void setParametersFire ()
		{
			trainedFor = new string[] { "FIRE", "TECH" };
		}

		/// <summary>
		/// 1 for the service's own codes, plus the equipment and skill buffs.
		/// </summary>
		public float getEfficiencyFor (string code)
		{
			return (Array.IndexOf (trainedFor, code) >= 0 ? 1f : 0f) + member.getBuffFor (code);
		}

		public void attackedBy (Fightable attacker)
		{
			// Combat on site is worked out by a later issue.
			throw new NotImplementedException ();
		}

		public void tryToResolve (EventElement element)
		{
			// Work on site elements is worked out by a later issue.
			throw new NotImplementedException ();
		}

		/// <summary>
		/// Stops working and fighting; scene stays set for the caller.
		/// </summary>
		public void leaveReport ()
		{
			state = MemberState.IDLE;
			workTarget = null;
			shootTarget = null;
		}

		/// <summary>
		/// Said by the unit of the member's squad.
		/// </summary>
		public void tellOnRadio (string textid, int time, bool playradio, string value, bool registerOnNews)
		{
			Singleton<GameManager>.instance.policeList.Find (p => p.squad == member.assignedTo).tellOnRadio (textid, time, playradio, value, registerOnNews);
		}
	}
}
