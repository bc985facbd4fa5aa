using Call911.General;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// An equipment item sold in the shop (hard-coded in GameContent).
	/// </summary>
	public class EquipmentType : GameLogicObject
	{
		public string id { get { return ofTypeId; } set { ofTypeId = value; } }
		public string name;
		/// <summary>
		/// Member type that may carry it ("" = any).
		/// </summary>
		public string type;
		/// <summary>
		/// Buff code, matched as a substring of the code asked for ("none" = no buff).
		/// </summary>
		public string bonus;
		/// <summary>
		/// Damage per hit (0 = not a weapon) and seconds between hits.
		/// </summary>
		public int damage;
		public float rate;

		public EquipmentType (string id, string type, int price, string bonus, int damage, float rate)
		{
			this.id = id;
			this.name = LocalizationEditor.LEManager.Get ("management.equipment.name." + id);
			this.type = type;
			this.price = price;
			this.bonus = bonus;
			this.damage = damage;
			this.rate = rate;
		}

		public override string getName ()
		{
			return name;
		}

		public override void buyThisType ()
		{
			EquipmentInstance equipment = new EquipmentInstance (this);
			Singleton<GameManager>.instance.levelData.unassignedEquipent.Add (equipment);
			Singleton<ManagmentManager>.instance.addEquipmentLabelForTag (equipment);
		}

		public override bool canSell ()
		{
			return false;
		}
	}
}
