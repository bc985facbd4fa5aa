using Call911.Police;

namespace Call911.GameLogic
{
	public class EventCriminal : EventPerson, Fightable
	{
		/// <summary>
		/// Label of a non-criminal person (witness, passer-by).
		/// </summary>
		public string typeName;
		/// <summary>
		/// Chance that he fights the first officer who comes for him (always with
		/// Preferences.alwaysFight).
		/// </summary>
		public float fightChance = 0.2f;
		/// <summary>
		/// Chance that he runs away (his report drives off) once a unit is sent for him.
		/// </summary>
		public float runChance = 0.1f;
		public Fighter fighter;
		/// <summary>
		/// The officer he fights, null when he does not.
		/// </summary>
		Fightable target;
		bool faced;

		public EventCriminal(EventScene scene) : base(scene, null) {
			fighter = new Fighter(this);
			fighter.marksmanship = UnityEngine.Random.value;
		}

		public override string getCode() {
			return "CRIMINAL";
		}

		public override void workOn(MemberBehavior by, float amount) {
			if (!faced && typeName == null) {
				faced = true;
				if (Preferences.alwaysFight || UnityEngine.Random.value < fightChance) {
					target = by.member;
					by.attackedBy(this);
				}
			}
			if (target == null)
				base.workOn(by, amount);
		}

		/// <summary>
		/// A witness or passer-by is done once questioned, a criminal once in a police car with a
		/// free seat (till then he waits).
		/// </summary>
		protected override void done(MemberBehavior by) {
			PoliceBase unit = by.unit();
			if (typeName != null) {
				isActive = false;
			} else if (unit.hasFreePlace()) {
				isActive = false;
				unit.takeCriminal(this);
			}
		}

		/// <summary>
		/// He shoots at his officer until one of them is down.
		/// </summary>
		public override void onSite(float delta) {
			if (target != null && target.getHealthPoints() < 50f)
				target = null;
			if (target != null)
				fighter.shootAt(target);
		}

		public OnSiteElementUI getOnSiteElement() {
			return iconObject;
		}

		public void takeDamage(Fightable shooter, EquipmentInstance weapon) {
			fighter.takeDamage(shooter, weapon);
		}

		public EquipmentInstance getWeapon() {
			return null;
		}

		public float getHealthPoints() {
			return fighter.healthPoints;
		}

		/// <summary>
		/// Down, he gives up.
		/// </summary>
		public void notifyInjuried() {
			target = null;
		}

		public void notifyDead() {
			notifyInjuried();
		}
	}
}
