/*
 * Keeps inactive prefab instances in one stack per prefab name, parented under this object. On
 * Awake it fills each pooled item of DatabaseToInitialize to its InitialPool count; SetAmount
 * grows or shrinks a stack to a target, and GetFromPool pops from it, recycling emptied stacks
 * through a SimplePool.
 */
using System;
using System.Collections.Generic;
using Call911.General;
using UnityEngine;

namespace Call911.Assets
{
	public class PrefabsPool : MonoBehaviour
	{
		public readonly Dictionary<string, Stack<GameObject>> objects = new Dictionary<string, Stack<GameObject>>();
		public PrefabsDatabase DatabaseToInitialize;

		private SimplePool<Stack<GameObject>> stackPool = new SimplePool<Stack<GameObject>>();
		
		private void Awake()
		{
			StartLoading();
		}

		public void StartLoading(params object[] args)
		{
			if (DatabaseToInitialize == null)
			{
				Debug.LogError("Pool not initialized, but still usable");
				return;
			}

			foreach (var prefabsSet in DatabaseToInitialize.PrefabsSources)
			{
				foreach (var prefabSetItem in prefabsSet.Prefabs)
				{
					if (prefabSetItem.IsPooled)
					{
						SetAmount(prefabSetItem.Prefab, prefabSetItem.InitialPool);
					}
				}
			}
		}

		/// <summary>
		/// Example: 2 pooled and amount 5 instantiates 3 inactive clones; 5 pooled and amount 2
		/// pops and destroys 3. Exceptions are logged, not thrown.
		/// </summary>
		public void SetAmount(GameObject obj, int amount)
		{
			try
			{
				if (!obj)
				{
					return;
				}

				var currentAmount = GetObjectCount(obj.name);
				if (currentAmount < amount)
				{
					for (var i = 0; i < amount - currentAmount; i++)
					{
						var clone = GameObject.Instantiate(obj);
						// Clones keep the prefab's exact name, since stacks and lookups are keyed
						// by it.
						clone.name = obj.name;
						clone.SetActive(false);
						AddToPool(clone);
					}
				}
				else
				{
					for (var i = 0; i < currentAmount - amount; i++)
					{
						var go = GetFromPool(obj.name);
						GameObject.Destroy(go);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Missing object with amount " + amount);
				Debug.LogException(ex, this);
			}
		}

		public void AddToPool(GameObject obj)
		{
			if (objects.ContainsKey(obj.name))
			{
				objects[obj.name].Push(obj);
			}
			else
			{
				var stack = stackPool.GetObject();
				stack.Push(obj);

				objects.Add(obj.name, stack);
			}

			obj.transform.SetParent(this.transform);
		}


		/// <summary>
		/// Returns null when nothing is pooled under that name.
		/// </summary>
		public GameObject GetFromPool(string prefabName)
		{
			if (objects.ContainsKey(prefabName))
			{
				var obj = objects[prefabName].Pop();
				// An emptied stack is removed from the map and returned to stackPool, so a missing
				// key means zero pooled objects.
				if (objects[prefabName].Count == 0)
				{
					stackPool.ReturnObject(objects[prefabName]);
					objects.Remove(prefabName);
				}

				return obj;
			}

			return null;
		}


		public int GetObjectCount(string prefabName)
		{
			if (objects.ContainsKey(prefabName))
			{
				return objects[prefabName].Count;
			}

			return 0;
		}
	}
}
