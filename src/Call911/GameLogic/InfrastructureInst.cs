using System;
using System.Xml.Serialization;

namespace Call911.GameLogic
{
	/// <summary>
	/// A building the player placed on the map.
	/// </summary>
	[Serializable]
	public class InfrastructureInst : GameLogicObject
	{
		private InfrastructureType type;
		/// <summary>
		/// Where it stands.
		/// </summary>
		public MapPlace mp;

		/// <summary>
		/// For serialization
		/// </summary>
		public InfrastructureInst ()
		{
		}

		public InfrastructureInst (InfrastructureType ofType)
		{
			type = ofType;
			ofTypeId = ofType.ofTypeId;
			price = ofType.price;
		}

		/// <summary>
		/// Looked up from ofTypeId after loading, so it is the shared type object.
		/// </summary>
		[XmlIgnore]
		public InfrastructureType ofType {
			get { return type ?? (type = GameContent.instance.getInfastructureTypeById (ofTypeId)); }
		}
	}
}
