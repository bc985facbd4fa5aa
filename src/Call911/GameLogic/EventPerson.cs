using System;
using UnityEngine;

namespace Call911.GameLogic
{
	public class EventPerson : EventElement
	{
		public PersonDetails appearance;

		public EventPerson(EventScene scene, PersonDetails appearance) : base(scene) {
			this.appearance = appearance ?? new PersonDetails();
		}

		public override string getName() {
			return appearance.name;
		}

		public Sprite getTypeSprite() {
			// The person-type icons come with the on-site issue.
			throw new NotImplementedException();
		}
	}
}
