using System;
using Call911.General;
using Call911.Managers;
using Call911.Police;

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

		/// <summary>
		/// He fights back, and his unit is in a fight, until the attacker is down.
		/// </summary>
		public void attackedBy (Fightable attacker)
		{
			shootTarget = attacker;
			if (state != MemberState.FIGHTING) {
				state = MemberState.FIGHTING;
				unit ().behaviour.stateFighting.setActive ();
			}
		}

		/// <summary>
		/// One frame on site: fighting, he shoots; else he works the element (null: nothing he can
		/// do) at his efficiency for it.
		/// </summary>
		public void tryToResolve (EventElement element)
		{
			if (state == MemberState.FIGHTING) {
				if (shootTarget.getHealthPoints () >= 50f) {
					member.shootAt (shootTarget);
					return;
				}
				leaveReport ();
				if (!member.assignedTo.isFighting ())
					unit ().behaviour.stateOnsite.setActive ();
			}
			workTarget = element;
			if (element != null)
				element.workOn (this, getEfficiencyFor (element.getCode ()) * Singleton<GameManager>.instance.getGameTimeDelta ());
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
			unit ().tellOnRadio (textid, time, playradio, value, registerOnNews);
		}

		/// <summary>
		/// The unit of the member's squad.
		/// </summary>
		public PoliceBase unit ()
		{
			return unitOf (member.assignedTo);
		}

		public static PoliceBase unitOf (Squad squad)
		{
			return Singleton<GameManager>.instance.policeList.Find (p => p.squad == squad);
		}
	}
}
