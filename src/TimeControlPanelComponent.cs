/*
 * Toggles a time control panel on pointer clicks: when isHidden is true a click plays the down
 * animation, otherwise the up one. show and hide set isHidden themselves and can also be called
 * directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimeControlPanelComponent : MonoBehaviour, IPointerClickHandler
{
    public Animator timeControlPanelAnimator;
    /// <summary>
    /// Starts true, so the first click shows the panel; it is not read back from the animator.
    /// </summary>
    public bool isHidden = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isHidden)
            show();
        else
            hide();
    }

    public void hide()
    {
        timeControlPanelAnimator.Play("Time Control Pannel Up");
        isHidden = true;
    }

    public void show()
    {
        timeControlPanelAnimator.Play("Time Control Pannel Down");
        isHidden = false;
    }
}
