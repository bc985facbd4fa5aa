using Call911.Police;

namespace Call911.GameLogic
{
	public class Injuried : EventPerson
	{
		/// <summary>
		/// Holds the health points; a fallen team member's own fighter.
		/// </summary>
		public Fighter fighter;
		/// <summary>
		/// Health change per step (negative).
		/// </summary>
		public float hpChange;
		/// <summary>
		/// Who this was (the team member, for a fallen one).
		/// </summary>
		public object whatWasIt;

		public Injuried(EventScene scene, PersonDetails appearance) : base(scene, appearance) {
		}

		public void setHealthPoints(float hp) {
			fighter.healthPoints = hp;
		}

		/// <summary>
		/// A fallen officer (with his fighter) is heavily injured.
		/// </summary>
		public override string getCode() {
			return fighter == null ? "INJURED" : "INJURED.HEAVY";
		}

		/// <summary>
		/// After first aid he is taken by a unit with a free place for the injured (till then he
		/// waits).
		/// </summary>
		protected override void done(MemberBehavior by) {
			PoliceBase unit = by.unit();
			if (unit.hasFreeMedicalPlace())
				unit.takeInjuried(this);
		}
	}
}
