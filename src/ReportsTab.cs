/*
 * Singleton reports tab that picks up the TabScrollController on its own object at start.
 */
using UnityEngine;

public class ReportsTab : Call911.General.Singleton<ReportsTab>
{
    public TabScrollController tabController;
    // Use this for initialization
    void Start ()
    {
        tabController = GetComponent<TabScrollController>();
    }
}
