/*
 * Declares attaching to and detaching from a shared GameEvents instance.
 */
namespace Call911.Managers
{
	public interface IEventSubscriber
	{
		void SubscribeToEvents(GameEvents events);
		void UnSubscribeFromEvents(GameEvents events);
	}
}
