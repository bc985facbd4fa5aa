/*
 * Hides this button's parent object when the Button on the same GameObject is clicked; the
 * listener is wired up in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnClickCloseButton : MonoBehaviour {

    public GameObject b;
    // Use this for initialization
    public void Awake() {
        b = gameObject;
        b.GetComponent<Button>().onClick.AddListener(closeParent);

    }

    public void closeParent() {
        b.transform.parent.gameObject.SetActive(false);
    }

}
