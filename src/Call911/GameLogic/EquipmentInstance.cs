using System;
using System.Xml.Serialization;

namespace Call911.GameLogic
{
	/// <summary>
	/// An owned equipment item, free or carried by a team member.
	/// </summary>
	[Serializable]
	public class EquipmentInstance : GameLogicObject
	{
		private EquipmentType type;
		[NonSerialized]
		[XmlIgnore]
		public TeamMember assignedToPoliceman;
		/// <summary>
		/// Its tag is over a member's equipment slot.
		/// </summary>
		[XmlIgnore]
		public bool isOnEquipSlot;

		/// <summary>
		/// For serialization
		/// </summary>
		public EquipmentInstance ()
		{
		}

		public EquipmentInstance (EquipmentType ofType)
		{
			type = ofType;
			ofTypeId = ofType.id;
			price = ofType.price;
		}

		/// <summary>
		/// Looked up from ofTypeId after loading, so it is the shared type object.
		/// </summary>
		[XmlIgnore]
		public EquipmentType ofType {
			get { return type ?? (type = GameContent.instance.getEquipmentTypeById (ofTypeId)); }
		}

		public override string getName ()
		{
			return ofType.getName ();
		}

		public bool isWeapon ()
		{
			return ofType.damage > 0;
		}

		/// <summary>
		/// Takes it off the member who carries it.
		/// </summary>
		public void unassignEquipPol ()
		{
			assignedToPoliceman.unassingEquipmentFromPoliceman (this);
		}
	}
}
