/*
 * On enable, plays the slide-up animation when reports are queued and jumps to Hidden otherwise;
 * nothing happens while the game manager or its report list is null.
 */
using UnityEngine;
using Call911.Managers;

public class NewReportPanelComponent : MonoBehaviour
{
    private void OnEnable()
    {
        if (GameManager.instance != null && GameManager.instance.queuedReportsList != null)
        {
            if (GameManager.instance.queuedReportsList.Count > 0)
                GetComponent<Animator>().Play("NewReportSlidingUp");                
            else
                GetComponent<Animator>().PlayInFixedTime("Hidden", 0, 100);
        }
    }
}
