/*
 * Moves the attached RectTransform to one inspector-set anchored position when enabled and to
 * another when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPositionComponent : MonoBehaviour
{

    public Vector3 positionOnEnable;
    public Vector3 positionOnDisable;

	void OnEnable ()
	{
	    this.GetComponent<RectTransform>().anchoredPosition = positionOnEnable;
	}
	
	void OnDisable ()
	{
        this.GetComponent<RectTransform>().anchoredPosition = positionOnDisable;
    }
}
