/*
 * Each frame, casts a ray from the main camera through the mouse position and sets the MainCamera
 * singleton's destination to the hit point's x and y, keeping the camera's own z.
 */
using UnityEngine;

using Call911.General;
using Call911.Managers;

public class BcgControll : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hitInfo)) {
            
        }
        
        // Keeping the camera's current z means only the horizontal and vertical target changes;
        // the camera's depth is never set from the hit point.
        Singleton<MainCamera>.instance.dest = new Vector3(hitInfo.point.x, hitInfo.point.y, Singleton<MainCamera>.instance.gameObject.transform.position.z);
    }
}
