/*
 * A scene component holding a list of prefab entries; each PrefabSetItem pairs a prefab with the
 * pooling settings read by PrefabsDatabase and PrefabsPool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Call911.Assets
{
	public class PrefabsSet : MonoBehaviour
	{
		public List<PrefabSetItem> Prefabs = new List<PrefabSetItem>();
	}

	[System.Serializable]
	public class PrefabSetItem
	{
		public PrefabSetItem(GameObject prefab)
		{
			Prefab = prefab;
		}

		/// <summary>
		/// Display label, e.g. "Car (Pooled : initial 2, max 5)", or "EMPTY" without a prefab.
		/// </summary>
		public string Name
		{
			get
			{
				if (Prefab != null)
				{
					const string suffix = " (Pooled : initial {0}, max {1})";
					return Prefab.name + (IsPooled ? string.Format(suffix, InitialPool, MaxPool) : string.Empty);
				}

				return "EMPTY";
			}
		}

		public GameObject Prefab;
		public bool IsPooled;
		public int InitialPool;
		public int MaxPool;
	}
}
