namespace Call911.GameLogic
{
	public class EventCriminal : EventPerson
	{
		/// <summary>
		/// Label of a non-criminal person (witness, passer-by).
		/// </summary>
		public string typeName;

		public EventCriminal(EventScene scene) : base(scene, null) {
		}
	}
}
