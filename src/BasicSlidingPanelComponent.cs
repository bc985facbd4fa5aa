/*
 * Snaps a horizontally scrolled container to fixed page positions, driven by next and previous
 * buttons and by drag gestures. Start records one target container position per page and sets
 * which buttons show. displayPage clamps the requested index, refreshes the buttons and starts an
 * eased move that Update plays each frame. The first OnDrag call of a drag records its start time
 * and position. OnEndDrag then steps one page for a quick, mid-length swipe, or snaps to the page
 * nearest to where the drag left the container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BasicSlidingPanelComponent : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject container;
    public GameObject[] pages;
    public Button nextButton;
    public Button prevButton;

    /// <summary>
    /// Index of the page shown or being moved to; displayPage keeps it between 0 and
    /// pagePositions.Count - 1.
    /// </summary>
    public int currentID;
    private float containerOffset;
    private bool lerp;
    private Vector2 lerpTo;
    /// <summary>
    /// One target container position per page, in pages order, filled once in Start.
    /// </summary>
    private List<Vector2> pagePositions = new List<Vector2>();

    public float decelerationRate = 10f;
    public float fastSwipeThresholdTime = 0.3f;
    public int fastSwipeThresholdDistance = 100;

    private bool _dragging = false;
    private float _timeStamp = 0.0f;
    private Vector2 _startPosition = new Vector2();
    private int _fastSwipeThresholdMaxLimit;


    void Start()
    {
        this.nextButton.onClick.AddListener(nextPage);
        this.prevButton.onClick.AddListener(previousPage);

        foreach (var page in pages)
        {
            // A page at anchored x 600 gives a container target of (-600, 0); y is always 0, so
            // only horizontal movement is driven.
            this.pagePositions.Add(new Vector2(-page.GetComponent<RectTransform>().anchoredPosition.x, 0));
        }
        // A swipe as long as the view's width or longer is not a fast swipe.
        this._fastSwipeThresholdMaxLimit = (int)this.GetComponent<RectTransform>().rect.width;

        checkDirectionalButtonsActivity();
    }

    void OnEnable()
    {
        this.lerp = false;
        this._dragging = false;
    }

    void OnDisable()
    {
    }

    public void previousPage()
    {
        displayPage(currentID - 1);
    }

    public void nextPage()
    {
        displayPage(currentID + 1);
    }

    public void displayPage(int id)
    {
        if (this.pagePositions == null)
        {
            return;
        }

        // With 4 pages, id -1 becomes 0 and id 5 becomes 3, so stepping past either end stays on
        // the end page.
        this.currentID = Mathf.Clamp(id, 0, pagePositions.Count - 1);

        this.checkDirectionalButtonsActivity();

        this.lerpTo = pagePositions[currentID];
        this.lerp = true;
    }

    void checkDirectionalButtonsActivity()
    {
        if (currentID > 0)
        {
            this.prevButton.gameObject.SetActive(true);
        }
        else
        {
            this.prevButton.gameObject.SetActive(false);    
        }

        if (currentID < pages.Length - 1)
        {
            this.nextButton.gameObject.SetActive(true);
        }
        else
        {
            this.nextButton.gameObject.SetActive(false);   
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stopping lerp keeps Update from pulling against the finger, and clearing _dragging makes
        // the next OnDrag capture a fresh start time and position.
        this.lerp = false;
        this._dragging = false;
        Debug.Log("OnBeginDrag");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float difference = _startPosition.x - container.GetComponent<RectTransform>().anchoredPosition.x;
        // A fast swipe must finish within fastSwipeThresholdTime seconds of the first OnDrag and
        // move more than fastSwipeThresholdDistance but less than the view width. With the
        // defaults, 150 units in 0.2 s counts; 50 units does not.
        if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime &&
            Mathf.Abs(difference) > fastSwipeThresholdDistance &&
            Mathf.Abs(difference) < _fastSwipeThresholdMaxLimit)
        {
            // A positive difference means the container moved toward lower x, so the next page is
            // shown.
            if (difference > 0)
            {
                displayPage(currentID + 1);
            }
            else
            {
                displayPage(currentID - 1);
            }
        }
        else
        {
            this.displayPage(this.getNearestPage());
        }

        this._dragging = false; 
        Debug.Log("OnEndDrag");
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the first OnDrag after OnBeginDrag records the start, because OnBeginDrag cleared
        // _dragging.
        if (!this._dragging)
        {
            this._dragging = true;
            this._timeStamp = Time.unscaledTime;
            this._startPosition = container.GetComponent<RectTransform>().anchoredPosition;
        }

        Debug.Log("OnDrag");
        
    }

    void Update()
    {
        if (lerp)
        {
            // Moves a fraction of the remaining gap each frame, so the motion eases out. At rate
            // 10 and 60 fps about 17% closes per frame, and the cap of 1 makes a very long frame
            // land exactly on the target.
            float decelerate = Mathf.Min(decelerationRate*Time.deltaTime, 1f);
            container.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(container.GetComponent<RectTransform>().anchoredPosition, lerpTo, decelerate);

            // Within 0.5 units (squared distance 0.25) the container is set exactly on the target,
            // and the ScrollRect's leftover velocity is zeroed so it does not drift off again.
            if (Vector2.SqrMagnitude(container.GetComponent<RectTransform>().anchoredPosition - lerpTo) < 0.25f)
            {
                container.GetComponent<RectTransform>().anchoredPosition = lerpTo;
                lerp = false;
                this.GetComponent<ScrollRect>().velocity = Vector2.zero;
            }
        }
    }

    private int getNearestPage()
    {
        Vector2 currentPosition = container.GetComponent<RectTransform>().anchoredPosition;

        float distance = float.MaxValue;
        // Starts from the current page, so with no pages the current index is returned; ties keep
        // the lower index because the test is strictly less than.
        int nearestPage = currentID;

        for (int i = 0; i < pagePositions.Count; i++)
        {
            float testDist = Vector2.SqrMagnitude(currentPosition - pagePositions[i]);
            if (testDist < distance)
            {
                distance = testDist;
                nearestPage = i;
            }
        }

        return nearestPage;
    }
}
