/*
 * On start, hooks the panel's ViewMap button so clicking it writes an instruction into the Text
 * under the InfoMessage object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfraPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.Find("Panel/ViewMap").GetComponent<Button>().onClick.AddListener(viewInfo);
    }

    public void viewInfo() {
        GameObject.Find("InfoMessage").GetComponentInChildren<Text>().text = "Choose infrastructure object and drag where you want";
    }
}
