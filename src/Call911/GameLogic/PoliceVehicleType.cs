using UnityEngine;
using Call911.General;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// A vehicle model from vehicleTypes2, sold in the shop.
	/// </summary>
	public class PoliceVehicleType : GameLogicObject
	{
		public string id { get { return ofTypeId; } set { ofTypeId = value; } }
		public string name, type, description, icon, terrain, bonus, dlc;
		/// <summary>
		/// armour: 0..1 chance to stop a bullet; speedModif: speed factor in a blizzard.
		/// </summary>
		public float armour, maxSpeed, acceleration, speedModif, visibility;
		public int criminalsSeats, teammembersSeats, placesInjuried, maxInTeam;
		public bool patrols;
		public Sprite iconSprite, iconSpriteBlack;

		public override string getName ()
		{
			return name;
		}

		public override string getTooltip ()
		{
			return name + "\n" + description;
		}

		public override void buyThisType ()
		{
			Singleton<ManagmentManager>.instance.addUnassignedVehicle (new PoliceVehicleInstance (this));
		}

		public override bool canSell ()
		{
			return false;
		}
	}
}
