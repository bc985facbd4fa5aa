using UnityEngine;
using Call911.Loaders;
using System.Xml.Serialization;

namespace Call911.General
{
	/// <summary>
	/// Singleton.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		[XmlIgnore]
		static public T instance;
		/// <summary>
		/// Returns the instance, logs an error when it is not initialized yet.
		/// </summary>
		/// <returns>The instance.</returns>
		public static T getInstance ()
		{
			if (instance == null) {
				Debug.LogError("UNINITIALIZED ACESSS");
			}
			return instance;
		}

		/// <summary>
		/// When a second copy wakes up, the earlier instance's whole GameObject is destroyed, so
		/// the newest one wins.
		/// </summary>
		protected Singleton<T> InstanceCheck (Singleton<T> instanceCheck)
		{
			if (instanceCheck != null && instanceCheck != this)
				DestroyImmediate (instanceCheck.gameObject);
			return this;
		}

		protected virtual void Awake ()
		{
			// Subclasses that override Awake must call this base method, or the instance is never
			// set.
			instance = InstanceCheck (instance) as T;
			InitializeSingleton ();
		}
		
		protected virtual void InitializeSingleton ()
		{
		}
		
		protected void OnDestroy ()
		{
			// Cleared only when this is the instance, so destroying a replaced copy leaves the
			// newer one in place.
			if (instance == this)
				instance = null;
		}
	}

	
}
