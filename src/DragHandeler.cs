/*
 * Singleton holding the DragableTag currently being dragged, read by drop targets such as
 * AllResources.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.Managers;
using Call911.GameLogic;

public class DragHandeler : Singleton<DragHandeler>
{
    public DragableTag tagBeingDragged;

    private void StartTagDrag(DragableTag tag)
    {

    }
    
}
