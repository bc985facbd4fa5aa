/*
 * Slides a tab panel up from its resting position to show a list of unit or report panels, and
 * back down again. showHide toggles it, sizing the slide from the list or the scroll viewport,
 * whichever is smaller, plus the header. moveTo runs one animateTo coroutine at a time, which
 * locks the clicker until its end callback. addPanels, removeReport and Hide resize the container
 * as report panels come and go and shift the open window to match, and UpdateIndex renumbers the
 * reports. Start must run first, because it records the resting position used for closing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Call911.Police;
using Call911.General;
using Call911.Assets;
using Call911.GUI;
using Call911.Report;

public class TabScrollController : MonoBehaviour
{
    public RectTransform container;
    public RectTransform headerPanel;
    public RectTransform thisWindow;
    public GameObject scrollbar;
    /// <summary>
    /// The anchored position recorded in Start. Closing and clearAll return the panel here.
    /// </summary>
    private Vector2 startPos;
    /// <summary>
    /// True while the panel is collapsed. showHide flips it, and Hide sets it when the last report
    /// is removed.
    /// </summary>
    public bool hidden = true;


    public Coroutine currentCoroutine;
    public Button clicker;

    /// <summary>
    /// Optional. When this panel opens and the linked one is open, the linked one is toggled
    /// closed.
    /// </summary>
    public TabScrollController linkedTabScrollPanel;
    public GameObject unitsTab;

    public bool coroutineRunning = false;

    // Use this for initialization
    void Start ()
    {
        thisWindow = GetComponent<RectTransform>();
        startPos = thisWindow.anchoredPosition;
    }

    public void showHide()
    {

        // With an empty list nothing happens, so an empty tab never opens or closes.
        if (container.transform.childCount != 0)
        {

            if (hidden)
            {
                unitsTab.SetActive(true);

            }

            container.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            Vector2 currpos = thisWindow.anchoredPosition; //own position

            float slideHeight;

            // Example: a 300-high list in a 400-high viewport with a 40-high header slides 340 and
            // hides the scrollbar. A 600-high list slides 440 and shows it.
            float ph = container.transform.parent.GetComponent<RectTransform>().rect.height; //parent height

            //get the calc'ed height
            if (container.rect.height < ph)
            {
                slideHeight = container.rect.height + headerPanel.rect.height;
                scrollbar.SetActive(false);
            }
            else
            {
                slideHeight = ph + headerPanel.rect.height;
                scrollbar.SetActive(true);
            }

            //adjust
            if (hidden)
            {
                currpos.y += slideHeight;
                // The clicker stays locked until the slide ends, when turnOnButton re-enables it.
                moveTo(currpos, turnOnButton);
                hidden = false;

                if (linkedTabScrollPanel && !linkedTabScrollPanel.hidden)
                {
                    linkedTabScrollPanel.showHide();
                }

            }
            else
            {
                currpos = startPos;
                // hidePanelEnds deactivates unitsTab only after the slide back has finished.
                moveTo(currpos, hidePanelEnds);
                hidden = true;
            }
        }
    }

    private void hidePanelEnds()
    {
        turnOnButton();
        unitsTab.SetActive(false);
    }

    internal void moveTo(Vector2 currpos, Action onEnd)
    {
        // Stopping the old slide keeps two coroutines from pulling the window toward different
        // targets. The old one's end callback is then never called.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
            currentCoroutine = null;
        }
        currentCoroutine = StartCoroutine(animateTo(currpos, onEnd));
    }

    internal IEnumerator animateTo(Vector2 currpos, Action onEnd)
    {
        clicker.interactable = false;
        coroutineRunning = true;

        yield return new WaitForSeconds(0.1f);
        while (thisWindow.anchoredPosition != currpos)
        {
            // The step is at most 100 units per frame, whatever the frame time, so a 340-unit
            // slide reaches its target on the fourth step.
            thisWindow.anchoredPosition = Vector3.MoveTowards(thisWindow.anchoredPosition, currpos, 100);
            if (thisWindow.anchoredPosition == currpos)
            {
                break;
            }

            yield return null;
        }

        if (onEnd != null)
        {
            onEnd();
        }


    }

    private void turnOnButton() {
        clicker.interactable = true;
        coroutineRunning = false;
    }

    public void clearAll()
    {
        foreach (Transform children in container.transform)
        {
            Destroy(children.gameObject);
        }
        // Snaps back to the resting position without animating.
        thisWindow.anchoredPosition = startPos;
        hidden = true;
    }

    public void addPanels(string prefabName, BaseLivingThing blt)
    {
        GameObject go;
        go = PrefabsDatabase.instance.Spawn(prefabName);
        go.transform.SetParent(container.transform,false);


        // These are exact type checks, so subclasses of PoliceBase or ReportBase match neither
        // branch. Only report panels resize the container.
        if (blt.GetType() == typeof(PoliceBase))
        {
            UnitPanel up = go.GetComponent<UnitPanel>();
            up.setForunit((PoliceBase)blt);
        }
        else if (blt.GetType() == typeof(ReportBase))
        {
            ReportPanel rp = go.GetComponent<ReportPanel>();
            rp.setForReport((ReportBase)blt);



            // The container grows by the new panel's preferred height, and an open window is
            // raised by the same amount.
            float height = go.GetComponent<LayoutElement>().preferredHeight;
            Vector2 newSize = new Vector2(container.rect.width, container.rect.height + height);
            SetSize(container, newSize);

            adjustWindow(height);
            UpdateIndex();
           

           

        }
    }

    /// <summary>
    /// Resizes while keeping the pivot point fixed, splitting the change between the two offsets
    /// according to the pivot. For example, with pivot y 1, growing by 50 lowers offsetMin.y by 50
    /// and leaves offsetMax.y, so the rect grows downward.
    /// </summary>
    public static void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }

    public void adjustWindow(float value)
    {
        Vector3 v3 = transform.localPosition;
        float ph = container.transform.parent.GetComponent<RectTransform>().rect.height; //parent height
        // A closed panel is only resized, not moved. showHide uses the new height the next time it
        // opens.
        if (!hidden)
        {
            if (container.rect.height < ph)
            {
                scrollbar.SetActive(false);

                v3.y += value;
                transform.localPosition = v3;

            }
            else
            {
                if (GetComponent<RectTransform>().anchoredPosition.y != 0)
                {
                    v3.y += Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.y);
                    transform.localPosition = v3;

                }
                scrollbar.SetActive(true);

            }
        }
    }


    internal void removeReport(ReportBase rp)
    {
        foreach (RectTransform children in container.transform)
        {
            if (children.GetComponent<ReportPanel>().related == rp)
            {
                // Detaching first takes the panel out of the sibling order at once, since Destroy
                // only takes effect at the end of the frame. UpdateIndex can then number the
                // remaining panels without a gap, and the rect can still be read below.
                children.SetParent(null,false);
                Destroy(children.gameObject);
                Rect r = children.rect;

                Hide(r.height);

            }
        }
        UpdateIndex();
    }

    public void Hide(float value)
    {
        Vector3 v3 = transform.localPosition;
        float ph = container.transform.parent.GetComponent<RectTransform>().rect.height; //parent height

        // The container shrinks by the removed panel's height before the code decides how far to
        // lower the window.
        Vector2 newSize = new Vector2(container.rect.width, container.rect.height - value);
        SetSize(container, newSize);

        if (!hidden)
        {
            if (container.rect.height < ph)
            {
                scrollbar.SetActive(false);

                if (container.rect.height != 550)
                {
                    // Removing the last report lowers the window by both the panel and header
                    // heights and marks the tab closed.
                    if (container.rect.height == 0)
                    {
                        v3.y -= (value + headerPanel.rect.height);
                        transform.localPosition = v3;
                        hidden = true;
                    }
                    else
                    {
                        v3.y -= value;
                        transform.localPosition = v3;
                    }
                }
                else
                {
                    v3.y -= ph - container.rect.height;
                    transform.localPosition = v3;
                }
            }
            else
            {
                if (GetComponent<RectTransform>().anchoredPosition.y != 0)
                {
                    v3.y += GetComponent<RectTransform>().anchoredPosition.y;
                    transform.localPosition = v3;

                }
                scrollbar.SetActive(true);

            }
        } else
        {
            if ((Vector2)transform.localPosition != startPos)
            {
                moveTo(thisWindow.anchoredPosition, turnOnButton);
            }
        }
    }

    public void UpdateIndex()
    {
        foreach (RectTransform children in container.transform)
        {
            Text t = children.GetComponent<ReportPanel>().reportNo;
            // The number comes from sibling order, so the first child reads 1. Every child must
            // carry a ReportPanel.
            t.text = (children.GetSiblingIndex() + 1).ToString();
        }
    }
}
