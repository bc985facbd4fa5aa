/*
 * Serializable pairing of a UI button with a scale mode.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScaleUserControl
{
    public Button button;
    public ScaleHelper.SCALE scaleMode;
}
