/*
 * Serializable Inspector data for one page: its panel, title text, auto-width flag, margin and
 * width.
 */
using UnityEngine;

[System.Serializable]
public class PageDescription
{
    public GameObject pagePanel;
    public UnityEngine.UI.Text pageTitleText;
    public bool isAutoWidth;
    public float horizontalMargin;
    public float width;
}
