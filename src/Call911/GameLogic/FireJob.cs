namespace Call911.GameLogic
{
	/// <summary>
	/// A fire (or firework) to put out, or technical work (tech, work, deco) to do.
	/// </summary>
	public class FireJob : EventElement
	{
		public bool tech;
		/// <summary>
		/// Amount of work left; 0 for a decoration.
		/// </summary>
		public float work = 100f;
		public float workChange;

		public FireJob(EventScene scene, bool tech) : base(scene) {
			this.tech = tech;
		}
	}
}
