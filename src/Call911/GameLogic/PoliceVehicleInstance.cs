using System;
using System.Xml.Serialization;

namespace Call911.GameLogic
{
	/// <summary>
	/// An owned vehicle, free or in a squad.
	/// </summary>
	[Serializable]
	public class PoliceVehicleInstance : GameLogicObject
	{
		private PoliceVehicleType type;
		[NonSerialized]
		[XmlIgnore]
		public PoliceSquad assignedTo;

		/// <summary>
		/// For serialization
		/// </summary>
		public PoliceVehicleInstance ()
		{
		}

		public PoliceVehicleInstance (PoliceVehicleType ofType)
		{
			type = ofType;
			ofTypeId = ofType.id;
			price = ofType.price;
		}

		/// <summary>
		/// Looked up from ofTypeId after loading, so it is the shared type object.
		/// </summary>
		[XmlIgnore]
		public PoliceVehicleType ofType {
			get { return type ?? (type = GameContent.instance.getVehicleTypeById (ofTypeId)); }
		}

		public override string getName ()
		{
			return ofType.getName ();
		}

		public override string getTooltip ()
		{
			return ofType.getTooltip ();
		}

		/// <summary>
		/// Leaves its squad.
		/// </summary>
		public void unassignThis ()
		{
			assignedTo.unassignVehicle (this);
		}
	}
}
