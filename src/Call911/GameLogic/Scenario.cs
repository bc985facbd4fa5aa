using System.Xml.Serialization;

namespace Call911.GameLogic
{
	/// <summary>
	/// One city of the campaign, saved in the player profile.
	/// </summary>
	public class Scenario {

		public string cityName;
		public string cityId;
		public bool locked;

		// Card of this city in the open campaign window.
		[XmlIgnore]
		public City menuUIelement;

		public Scenario ()
		{
		}

		public Scenario (string cityName, string cityId)
		{
			this.cityName = cityName;
			this.cityId = cityId;
		}

		public void unlock() {
			locked = false;
		}
	}
}
