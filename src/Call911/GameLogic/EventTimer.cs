namespace Call911.GameLogic
{
	public class EventTimer : EventElement
	{
		public EventTimer(EventScene scene) : base(scene) {
		}
	}
}
