using System;
using System.Xml.Serialization;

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
		/// For serialization
		/// </summary>
		public Fighter ()
		{
		}

		public Fighter (Fightable owner)
		{
			this.owner = owner;
		}

		public void takeDamage (Fightable shooter, EquipmentInstance weapon)
		{
			// Combat on site (damage, vest, injury and death) is worked out by a later issue.
			throw new NotImplementedException ();
		}

		public void shootAt (Fightable target)
		{
			// Combat on site is worked out by a later issue.
			throw new NotImplementedException ();
		}
	}
}
