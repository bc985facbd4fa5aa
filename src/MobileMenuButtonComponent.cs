/*
 * Picks the menu window for the current orientation once, in Awake, and falls back to the parent
 * object when that window is unassigned. Each click of the attached Button passes the chosen
 * window to GUIMenuManager.changeStateWindow; later orientation changes do not change that window.
 */
using Call911.Managers;
using UnityEngine;
using UnityEngine.UI;

public class MobileMenuButtonComponent : MonoBehaviour
{
    public GameObject landscapeWindow;
    public GameObject portraitWindow;
    
    public void Awake()
    {
        GameObject window = null;
        if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE)
            window = landscapeWindow;
        else if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT)
            window = portraitWindow;

        if (!window)
            window = transform.parent.gameObject;

        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            GUIMenuManager.instance.changeStateWindow(window);
        });
    }
}
