using System;
using System.Globalization;
using System.Reflection;

namespace Call911.GameLogic
{
	/// <summary>
	/// Something to deal with on site (person, fire, timer); id, texten and properties as in the
	/// call XML.
	/// </summary>
	public class EventElement : ComplexEditorElement
	{
		public EventScene scene;
		/// <summary>
		/// Id of the element that has to be done before this one.
		/// </summary>
		public string blockedByID;
		public float timeToResolve;
		/// <summary>
		/// Still has to be dealt with.
		/// </summary>
		public bool isActive = true;
		public OnSiteElementUI iconObject;

		public EventElement(EventScene scene) {
			this.scene = scene;
		}

		/// <summary>
		/// Sets fields from "field=value" pairs separated by ';', ',' or spaces, e.g.
		/// "timeToResolve=30;work=50"; keys that name no field are left out.
		/// </summary>
		public void setParameters(string props) {
			foreach (string pair in props.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split(new[] { '=' }, 2);
				FieldInfo field = GetType().GetField(kv[0].Trim());
				if (kv.Length == 2 && field != null)
					field.SetValue(this, Convert.ChangeType(kv[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
			}
		}

		public virtual string getName() {
			return text;
		}
	}
}
