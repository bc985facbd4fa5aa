/*
 * Each frame, Update checks for Print or Home, or O in the editor, and asks Unity to write a PNG
 * named with the local time to a Screenshots folder under the persistent data path.
 */
using UnityEngine;

public class Screenshoter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.Print) || Input.GetKeyDown(KeyCode.Home) ||  (Application.isEditor && Input.GetKeyDown(KeyCode.O))) {
			try {
				string fileName = Application.persistentDataPath + "/Screenshots/" + System.DateTime.Now.ToString("'911Operator'_yyyy-MM-dd_HH-mm-ss") + ".png";
				Debug.LogWarning("make screenshot: " + fileName);

				#pragma warning disable 618
				Application.CaptureScreenshot(fileName);
				#pragma warning restore 618
			} catch (System.Exception) {

			}
		}
	}
}
