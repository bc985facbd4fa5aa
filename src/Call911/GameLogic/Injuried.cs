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
	}
}
