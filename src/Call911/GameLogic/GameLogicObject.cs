using System;

namespace Call911.GameLogic
{
	/// <summary>
	/// Anything shown as a draggable tag on the management screen: a type sold in the shop, an
	/// owned instance of one, or a team member.
	/// </summary>
	[Serializable]
	public class GameLogicObject
	{
		/// <summary>
		/// Id of the type; for a type, its own id.
		/// </summary>
		public string ofTypeId;
		public int price;

		public virtual string getName ()
		{
			return ofTypeId;
		}

		public virtual string getTooltip ()
		{
			return getName ();
		}

		/// <summary>
		/// Adds a new one of this to the player's resources; the shop price is paid by the caller.
		/// </summary>
		public virtual void buyThisType ()
		{
			// Only shop types and recruits can be bought; they override this.
			throw new NotImplementedException ();
		}

		/// <summary>
		/// Owned things can be sold; shop types cannot.
		/// </summary>
		public virtual bool canSell ()
		{
			return true;
		}
	}
}
