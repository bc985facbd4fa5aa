/*
 * Each time this object is enabled, it moves every listed object under itself while keeping their
 * local transforms.
 */
using UnityEngine;

public class GameObjectSwitchComponent : MonoBehaviour 
{
	public GameObject[] objectsList;
	
	private void OnEnable()
	{
		foreach ( GameObject go in objectsList )
		{
			go.transform.SetParent( gameObject.transform, false );
		}
	}
}
