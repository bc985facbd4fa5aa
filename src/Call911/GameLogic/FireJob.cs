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

		/// <summary>
		/// A decoration (no work) needs nobody.
		/// </summary>
		public override string getCode() {
			return work > 0f ? (tech ? "TECH" : "FIRE") : null;
		}

		/// <summary>
		/// One unit of work a second at efficiency 1.
		/// </summary>
		public override void workOn(MemberBehavior by, float amount) {
			if ((work -= amount) <= 0f)
				isActive = false;
		}

		/// <summary>
		/// A fire grows by workChange a second.
		/// </summary>
		public override void onSite(float delta) {
			work += workChange * delta;
		}
	}
}
