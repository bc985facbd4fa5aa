using UnityEngine;
using Call911.General;
using UnityEngine.UI;

namespace Call911.GUI{
	public class UnitsTab : Singleton<UnitsTab>
	{
		private TabScrollController tabController;

		public TabScrollController TabController{
			// A set controller is kept; until one is set, each get looks up TabScrollController on
			// this object.
			get{ return tabController ? tabController : this.GetComponent<TabScrollController> (); }
			set{ tabController = value; }
		}

		// Use this for initialization
		void Start () {
		}	
	}
}
