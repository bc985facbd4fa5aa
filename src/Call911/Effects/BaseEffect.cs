/*
 * Parents an effect to a target at its local origin, and detaches it by handing it to
 * PrefabsDatabase.Despawn.
 */
using UnityEngine;
using Call911.General;
using Call911.Assets;

namespace Call911.Effects
{
	public class BaseEffect : MonoBehaviour
	{
		public void AttachEffect(GameObject go)
		{
			if (go)
			{
				var t = transform;
				t.parent = go.transform;
				t.localPosition = Vector3.zero;
			}
		}

		public void DetachEffect()
		{
			Singleton<PrefabsDatabase>.instance.Despawn(this.gameObject);
		}
	}
}
