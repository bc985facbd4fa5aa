/*
 * Wires the attached Button in Start so each click passes this component's scaleMode to
 * GUIMenuManager.setScaleMode.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;

public class SizeOptionButtonComponent : MonoBehaviour {

    public ScaleHelper.SCALE scaleMode;

	// Use this for initialization
	void Start () {
        GetComponent<Button>().onClick.AddListener(() => OnClick());
	}

    void OnClick()
    {
        GUIMenuManager.instance.setScaleMode(scaleMode);
    }
}
