/*
 * An event-scene person that adds nothing to EventPerson; its constructor forwards scene and
 * appearance.
 */
namespace Call911.GameLogic
{
	public class EventDead : EventPerson
	{
		public EventDead(EventScene scene, PersonDetails appearance) : base(scene, appearance) {
		}
	}
}
