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
		/// <summary>
		/// Seconds of work at efficiency 1.
		/// </summary>
		public float timeToResolve = 10f;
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

		/// <summary>
		/// Code of the work it needs (MemberBehavior.getEfficiencyFor), null when nobody works on it.
		/// </summary>
		public virtual string getCode() {
			return null;
		}

		/// <summary>
		/// Open for work: active, and the element blocking it (if any) is done.
		/// </summary>
		public bool isWorkable() {
			return isActive && getCode() != null && (string.IsNullOrEmpty(blockedByID) || !scene.elements.ContainsKey(blockedByID) || !scene.elements[blockedByID].isActive);
		}

		/// <summary>
		/// A member's work of one frame, amount = his efficiency * game seconds.
		/// </summary>
		public virtual void workOn(MemberBehavior by, float amount) {
			if ((timeToResolve -= amount) <= 0f)
				done(by);
		}

		protected virtual void done(MemberBehavior by) {
			isActive = false;
		}

		/// <summary>
		/// Each frame with units on site.
		/// </summary>
		public virtual void onSite(float delta) {
		}
	}
}
