using System;
using System.Xml.Serialization;
using Call911.General;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// Combat stats of a person on site.
	/// </summary>
	[Serializable]
	public class Fighter
	{
		[NonSerialized]
		[XmlIgnore]
		public Fightable owner;
		/// <summary>
		/// 0..1, 0 = cannot shoot.
		/// </summary>
		public float marksmanship;
		/// <summary>
		/// 0..100; below 50 a member cannot work.
		/// </summary>
		public float healthPoints = 100f;
		[NonSerialized]
		[XmlIgnore]
		public OnSiteElementUI fightIcon;
		/// <summary>
		/// Game seconds till the next shot.
		/// </summary>
		float reload;

		/// <summary>
		/// For serialization
		/// </summary>
		public Fighter ()
		{
		}

		public Fighter (Fightable owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// A hit of the weapon's damage (5 bare-handed), halved by a vest; below 50 health the owner
		/// is down (injured), at 0 dead.
		/// </summary>
		public void takeDamage (Fightable shooter, EquipmentInstance weapon)
		{
			float damage = weapon != null ? weapon.ofType.damage : 5f;
			if (owner is TeamMember && ((TeamMember)owner).hasVest ())
				damage /= 2f;
			healthPoints -= damage;
			if (healthPoints <= 0f)
				owner.notifyDead ();
			else if (healthPoints < 50f)
				owner.notifyInjuried ();
		}

		/// <summary>
		/// One shot per interval of the owner's weapon (a second bare-handed) of game time, a hit as
		/// often as marksmanship says.
		/// </summary>
		public void shootAt (Fightable target)
		{
			if ((reload -= Singleton<GameManager>.instance.getGameTimeDelta ()) > 0f)
				return;
			EquipmentInstance weapon = owner.getWeapon ();
			reload = weapon != null ? weapon.ofType.rate : 1f;
			if (UnityEngine.Random.value < marksmanship)
				target.takeDamage (owner, weapon);
		}
	}
}
