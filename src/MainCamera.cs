using UnityEngine;
using Call911.General;

/// <summary>
/// Menu camera; it glides towards dest, which BcgControll sets under the mouse.
/// </summary>
public class MainCamera : Singleton<MainCamera> {

	public Vector3 dest;

	protected override void InitializeSingleton () {
		dest = transform.position;
	}

	void Update () {
		transform.position = Vector3.Lerp (transform.position, dest, Time.deltaTime);
	}
}
