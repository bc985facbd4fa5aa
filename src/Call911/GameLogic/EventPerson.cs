/*
 * A person in an event scene: it keeps looks and a name, never null, and picks its icon by its
 * runtime type.
 */
using System;
using UnityEngine;

namespace Call911.GameLogic
{
	public class EventPerson : EventElement
	{
		public PersonDetails appearance;

		public EventPerson(EventScene scene, PersonDetails appearance) : base(scene) {
			// A null appearance becomes a default one, so getName never dereferences null.
			this.appearance = appearance ?? new PersonDetails();
		}

		public override string getName() {
			return appearance.name;
		}

		/// <summary>
		/// Icons/PersonIcons/PersonIcon_Injured, _Dead or _Criminal; null (no icon) when missing.
		/// </summary>
		public Sprite getTypeSprite() {
			// A person that is neither Injuried nor EventDead gets the criminal icon.
			return Resources.Load<Sprite>("Icons/PersonIcons/PersonIcon_" + (this is Injuried ? "Injured" : this is EventDead ? "Dead" : "Criminal"));
		}
	}
}
