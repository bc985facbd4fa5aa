namespace Call911.GameLogic
{
	public class EventTimer : EventElement
	{
		public EventTimer(EventScene scene) : base(scene) {
			timeToResolve = 60f;
		}

		/// <summary>
		/// Counts down while units are on site; at the end the bomb goes off.
		/// </summary>
		public override void onSite(float delta) {
			if (isActive && (timeToResolve -= delta) <= 0f) {
				isActive = false;
				scene.executeBombEffect();
			}
		}
	}
}
