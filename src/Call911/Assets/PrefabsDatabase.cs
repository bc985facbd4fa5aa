/*
 * Maps prefab names to PrefabSetItem entries and spawns or despawns instances through them. On
 * singleton initialization it loads the items of every PrefabsSources set once, keyed by prefab
 * name; lookups, Spawn and Despawn all use that name, so spawned clones keep it. Pooled items come
 * from Pool before instantiating, and Despawn returns them there while the pool holds fewer than
 * MaxPool, otherwise destroys them.
 */
using System.Collections.Generic;
using Call911.General;
using UnityEngine;

namespace Call911.Assets
{
	public class PrefabsDatabase : Singleton<PrefabsDatabase>
	{
		public List<PrefabsSet> PrefabsSources = new List<PrefabsSet>();

		/// <summary>
		/// Keyed by prefab GameObject name; a second entry with the same name is rejected with an
		/// error.
		/// </summary>
		private readonly Dictionary<string, PrefabSetItem> dictionary = new Dictionary<string, PrefabSetItem>();

		public PrefabsPool Pool;

		/// <summary>
		/// Set after the first full load so repeated StartLoading calls do nothing.
		/// </summary>
		private bool isInitalized;

		protected override void InitializeSingleton()
		{
			UnityEngine.Debug.Log("PrefabsDatabase InitializeSingleton");
			StartLoading();
		}

		public void AddToDatabase(GameObject obj)
		{
			var item = new PrefabSetItem(obj);
			AddToDictionary(item);
		}

		public void AddToDatabase(List<GameObject> prefabsList)
		{
			foreach (var gameObject in prefabsList)
			{
				AddToDatabase(gameObject);
			}
		}

		/// <summary>
		/// The args are ignored; loading is the same Initialize call.
		/// </summary>
		public void StartLoading(params object[] args)
		{
			Initialize();
		}

		private void Initialize()
		{
			if (isInitalized)
			{
				return;
			}

			foreach (var prefabsSet in PrefabsSources)
			{
				// An unassigned or destroyed set compares false and is skipped with an error.
				if (!prefabsSet)
				{
					Debug.LogError("Missing source in prefab sources. Ignoring");
					continue;
				}

				foreach (var item in prefabsSet.Prefabs)
				{
					if (item != null) AddToDictionary(item);
				}
			}

			isInitalized = true;
		}

		private void AddToDictionary(PrefabSetItem item)
		{
			if (item == null)
				return;

			if (item.Prefab != null)
			{
				if (!dictionary.ContainsKey(item.Prefab.name))
				{
					this.AddItem(item);
				}
				else
				{
					UnityEngine.Debug.LogError(
						"Trying to add second game object with name " + item.Prefab.name +
						" to PrefabsDatabase!");
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("Trying to add empty GameObject to PrefabsDatabase! ");
			}
		}

		private void AddItem(PrefabSetItem item)
		{
			this.dictionary.Add(item.Prefab.name, item);
			if (!this.dictionary.ContainsKey(item.Prefab.name))
			{
				this.dictionary.Add(item.Prefab.name, item);
			}
		}

		/// <summary>
		/// Logs an error and returns null for an unknown name; Exists checks without logging.
		/// </summary>
		private PrefabSetItem GetItem(string prefabId)
		{
			if (dictionary.ContainsKey(prefabId))
			{
				return dictionary[prefabId];
			}

			Debug.LogError("No object with name " + prefabId + " in PrefabsDatabase.");
			return null;
		}

		public bool Exists(string prefabId)
		{
			return dictionary.ContainsKey(prefabId);
		}

		public GameObject GetPrefabTemplate(string prefabId)
		{
			var item = GetItem(prefabId);
			return item != null ? item.Prefab : null;
		}

		/// <summary>
		/// Returns null both when the name is unknown and when the prefab lacks component T,
		/// logging each case.
		/// </summary>
		public T GetPrefabTemplate<T>(string prefabId) where T : Component
		{
			var prefabTemplate = GetPrefabTemplate(prefabId);
			if (prefabTemplate != null)
			{
				var component = prefabTemplate.GetComponent<T>();
				if (component != null)
				{
					return component;
				}

				Debug.LogError("Prefab " + prefabTemplate.name + " with defId " + prefabId +
				               " doesn't contain component " + typeof(T));
			}

			return null;
		}

		public void PreparePool(string prefabId, int count)
		{
			var item = GetItem(prefabId);
			Pool.SetAmount(item.Prefab, count);
		}

		public void CleanupPool()
		{
			// Trims each pooled item's stack down to MaxPool, e.g. 8 idle instances with MaxPool 5
			// leaves 5.
			foreach (KeyValuePair<string, PrefabSetItem> pair in dictionary)
			{
				var item = pair.Value;
				if (item.IsPooled && Pool.GetObjectCount(item.Prefab.name) > item.MaxPool)
				{
					Pool.SetAmount(item.Prefab, item.MaxPool);
				}
			}
		}


		public GameObject Spawn(string prefabId)
		{
			var item = GetItem(prefabId);
			if (item == null)
			{
				return null;
			}

			GameObject obj = null;
			if (item.IsPooled)
			{
				obj = Singleton<PrefabsDatabase>.instance.Pool.GetFromPool(item.Prefab.name);
			}

			// Non-pooled items, or pooled ones with an empty stack, get a fresh instance named
			// like the prefab so Despawn can find its entry.
			if (obj == null)
			{
				obj = GameObject.Instantiate(item.Prefab);
				obj.name = item.Prefab.name;
			}
			obj.SetActive(true);
			return obj;
		}

		public void Despawn(GameObject obj)
		{
			// Looks up by the object's current name; an unknown name logs an error and the object
			// is destroyed.
			var item = GetItem(obj.name);
			if (item != null)
			{
				var pool = this.Pool;
				var prefabName = item.Prefab.name;
				if (item.IsPooled && pool.GetObjectCount(prefabName) < item.MaxPool)
				{
					obj.SetActive(false);
					pool.AddToPool(obj);
					return;
				}
			}

			Object.Destroy(obj);
		}
	}
}
