/*
 * Lays out a row of pages inside a HorizontalLayoutGroup for portrait use and pages through them
 * with buttons or swipes, snapping the container to each page's centred position. Start saves the
 * layout group's original padding and spacing, wires the buttons and builds the portrait layout.
 * The layout is rebuilt on re-enable and, in portrait, whenever the rect's size changes.
 * openPortraitView sizes every page, computes one target container position per page and shows
 * defaultIndex. displayPage labels the neighbour buttons with the adjacent page titles and starts
 * the eased move that Update plays. OnDisable restores the saved layout through quitPortraitView,
 * and drag handling uses the same step-or-snap swipe rule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class SlidingPanelComponent : MonoBehaviour
    , IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject container;
    public GameObject containerCanvas;
    public PageDescription[] pages;
    public int defaultIndex = 0;
    public GameObject nextButton;
    public GameObject prevButton;

    /// <summary>
    /// Used in portrait as the gap between pages and as right padding, and added to each page's
    /// width when page offsets are computed.
    /// </summary>
    public float spacing = 200;
    private int currentID;
    private float containerOffset;
    private List<Vector2> pagePositions = new List<Vector2>();
    /// <summary>
    /// Layout group values captured in Start and written back by quitPortraitView.
    /// </summary>
    private int defaultPaddingLeft;
    private int defaultPaddingRight;
    private float defaultSpacing;
    /// <summary>
    /// Set at the end of Start, so OnEnable and OnRectTransformDimensionsChange, which can run
    /// before Start, do not build the layout before the defaults are saved.
    /// </summary>
    private bool isInitialized = false;

    public float decelerationRate = 10f;
    public float fastSwipeThresholdTime = 0.3f;
    public int fastSwipeThresholdDistance = 100;

    private bool lerp;
    private Vector2 lerpTo;

    private bool _dragging = false;
    private float _timeStamp = 0.0f;
    private Vector2 _startPosition = new Vector2();
    private int _fastSwipeThresholdMaxLimit;

    void Start()
    {
        defaultPaddingLeft = container.GetComponent<HorizontalLayoutGroup>().padding.left;
        defaultPaddingRight = container.GetComponent<HorizontalLayoutGroup>().padding.right;
        defaultSpacing = container.GetComponent<HorizontalLayoutGroup>().spacing;

        if (nextButton != null)
        {
            nextButton.GetComponent<Button>().onClick.AddListener(nextButton_Click);
        }
        if (prevButton != null)
        {
            prevButton.GetComponent<Button>().onClick.AddListener(prevButton_Click);
        }

        // Builds the layout immediately instead of through the delayed coroutine overload.
        this.openPortraitView(0);

        this.isInitialized = true;
    }

    void OnEnable()
    {
        if (this.isInitialized)
        {
            this.openPortraitView(0);
        }
    }

    void OnRectTransformDimensionsChange()
    {
        // Rebuilt only in portrait, since the page widths and targets depend on the canvas width.
        if (this.isInitialized && GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT)
        {
            this.openPortraitView(0);
            Debug.Log("Sliding Panel Component: OnRectTransformDimisionsChange <---> OnOpenPortraitView()");
        }
    }

    void OnDisable()
    {
        // quitPortraitView reads every page's panel, so it is skipped when the first page's panel
        // reference is null.
        if (this.pages.Length > 0)
        {
            if (this.pages[0].pagePanel == null)
            {
                return;
            }
        }

        this.quitPortraitView();
    }

    void prevButton_Click()
    {
        this.displayPage(this.currentID - 1);
    }

    void nextButton_Click()
    {
        this.displayPage(this.currentID + 1);
    }

    public void displayPage(int id)
    {
        // No page change happens while the component is disabled or its GameObject is inactive. An
        // id past the last page is ignored rather than clamped, while a negative id is clamped to
        // 0.
        if (!enabled)
        {
            return;
        }

        if (pagePositions == null || !this.gameObject.activeSelf ||
            pages == null || id >= pages.Length)
        {
            return;
        }

        // Clamped against pagePositions, so currentID always indexes an existing target.
        currentID = Mathf.Clamp(id, 0, pagePositions.Count - 1);

        if (prevButton != null)
        {
            // Buttons are chosen from the requested id, and each shown button takes the title text
            // of the page it leads to when that page has one.
            if (id > 0)
            {
                this.prevButton.SetActive(true);

                if (this.pages[this.currentID - 1].pageTitleText != null)
                {
                    this.prevButton.GetComponentInChildren<Text>().text = this.pages[this.currentID - 1].pageTitleText.text;
                }
            }
            else
            {
                this.prevButton.SetActive(false);
            }
        }

        if (this.nextButton != null)
        {
            if (id < pages.Length - 1)
            {
                this.nextButton.SetActive(true);

                if (this.pages[this.currentID + 1].pageTitleText != null)
                {
                    this.nextButton.GetComponentInChildren<Text>().text = this.pages[this.currentID + 1].pageTitleText.text;
                }

            }
            else
            {
                this.nextButton.SetActive(false);
            }
        }

        lerpTo = pagePositions[currentID];
        lerp = true;
    }

    /// <summary>
    /// Waits half a second, then does the same page sizing as openPortraitView(int), shows
    /// defaultIndex and re-enables the ScrollRect.
    /// </summary>
    public IEnumerator openPortraitView()
    {
        yield return new WaitForSeconds(0.5f);
        
        container.GetComponent<HorizontalLayoutGroup>().padding.left = 0;
        container.GetComponent<HorizontalLayoutGroup>().padding.right = (int)spacing;
        container.GetComponent<HorizontalLayoutGroup>().spacing = (int)spacing;
        float offset = 0;
        foreach (var panel in this.pages)
        {
            if (panel.isAutoWidth)
            {
                panel.width = this.containerCanvas.GetComponent<RectTransform>().rect.width -
                              this.containerCanvas.GetComponent<RectTransform>().rect.width *
                              (panel.horizontalMargin / 100);
            }
            panel.pagePanel.GetComponent<LayoutElement>().minWidth = panel.width;
            this.pagePositions.Add(new Vector2( - offset + 
                (this.containerCanvas.GetComponent<RectTransform>().rect.width - panel.width) / 2, 0));
            offset += panel.width + spacing;
        }

        this.displayPage(this.defaultIndex);

        if (this.GetComponent<ScrollRect>() != null)
        {
            this.GetComponent<ScrollRect>().enabled = true;
        }
    
    }

    public void openPortraitView(int i)
    {
        lerp = false;
        // Stops any running snap and ScrollRect fling, so the new layout is not pulled toward old
        // targets.
        GetComponent<ScrollRect>().velocity = Vector2.zero;

        container.GetComponent<HorizontalLayoutGroup>().padding.left = 0;
        container.GetComponent<HorizontalLayoutGroup>().padding.right = (int)spacing;
        container.GetComponent<HorizontalLayoutGroup>().spacing = (int)spacing;
        float offset = 0;

        // Cleared because this runs on every enable and resize; without it, positions from earlier
        // layouts would pile up and indexes would stop matching pages.
        this.pagePositions.Clear();

        foreach (var panel in this.pages)
        {
            if (panel.isAutoWidth)
            {
                // An auto-width page is recomputed from the current canvas width each time,
                // reduced by horizontalMargin / 100 of that width.
                panel.width = this.containerCanvas.GetComponent<RectTransform>().rect.width -
                              this.containerCanvas.GetComponent<RectTransform>().rect.width *
                              (panel.horizontalMargin/100);
            }
            // minWidth makes the layout group give the page this width; quitPortraitView sets it
            // back to 0.
            panel.pagePanel.GetComponent<LayoutElement>().minWidth = panel.width;
            // The target centres the page in the canvas. With a canvas 1000 wide, pages 800 wide
            // and spacing 200, page 0 gives 100 and page 1 gives -1000 + 100 = -900.
            this.pagePositions.Add(new Vector2( - offset + 
                (this.containerCanvas.GetComponent<RectTransform>().rect.width - panel.width) / 2, 0));
            offset += panel.width + spacing;
        }
        // A swipe as long as the canvas width or longer is not a fast swipe.
        _fastSwipeThresholdMaxLimit = (int)this.containerCanvas.GetComponent<RectTransform>().rect.width;

        this.displayPage(this.defaultIndex);

        if (this.GetComponent<ScrollRect>())
        {
            this.GetComponent<ScrollRect>().enabled = true;
        }
    }

    public void quitPortraitView()
    {
        if (this.GetComponent<ScrollRect>() != null)
        {
            this.GetComponent<ScrollRect>().enabled = false;
        }

        foreach (var panel in this.pages)
        {
            panel.pagePanel.GetComponent<LayoutElement>().minWidth = 0;
        }

        // Puts back the padding and spacing saved in Start.
        container.GetComponent<HorizontalLayoutGroup>().padding.left = defaultPaddingLeft;
        container.GetComponent<HorizontalLayoutGroup>().padding.right = defaultPaddingRight;
        container.GetComponent<HorizontalLayoutGroup>().spacing = defaultSpacing;

        Vector2 originPagePosition = this.container.GetComponent<RectTransform>().anchoredPosition;          
        // Only x is reset to 0, so the restored layout starts at its left edge; y is kept.
        this.container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, originPagePosition.y);

        if (nextButton != null)
        {
            this.nextButton.SetActive(false);
        }

        if (prevButton != null)
        {
            this.prevButton.SetActive(false);
        }

        this.lerp = false;
        this._dragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stopping lerp keeps Update from pulling against the finger, and clearing _dragging makes
        // the next OnDrag capture a fresh start.
        this.lerp = false;
        this._dragging = false;
        Debug.Log("OnBeginDrag");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float difference = _startPosition.x - container.GetComponent<RectTransform>().anchoredPosition.x;
        // The same fast-swipe rule as the basic panel, but the upper limit here is the canvas
        // width captured when the layout was built.
        if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime &&
            Mathf.Abs(difference) > fastSwipeThresholdDistance &&
            Mathf.Abs(difference) < _fastSwipeThresholdMaxLimit)
        {
            if (difference > 0)
            {
                // displayPage ignores an id past the last page, which would leave the panel where the
                // drag left it, so on the last page that page is shown again.
                displayPage(Mathf.Min(currentID + 1, pages.Length - 1));
            }
            else
            {
                // Going back needs no guard, because displayPage clamps a negative id to 0.
                displayPage(currentID - 1);
            }
        }
        else
        {
            // A slow, very short or very long drag settles on whichever page target is closest to
            // where the container was left.
            this.displayPage(this.getNearestPage());
        }

        this._dragging = false; 

        Debug.Log("OnEndDrag");
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the first OnDrag after OnBeginDrag records the start time and position.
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
            // Closes a fraction of the gap each frame; at rate 10 and 60 fps about 17% per frame,
            // capped at 1 so a very long frame lands on the target.
            float decelerate = Mathf.Min(decelerationRate * Time.deltaTime, 1f);
            container.GetComponent<RectTransform>().anchoredPosition =
                Vector2.Lerp(container.GetComponent<RectTransform>().anchoredPosition, lerpTo, decelerate);

            // Within 0.5 units the container is set exactly on the target, and the ScrollRect
            // velocity is zeroed so it stays there.
            if (Vector2.SqrMagnitude(container.GetComponent<RectTransform>().anchoredPosition - lerpTo) < 0.25f)
            {
                container.GetComponent<RectTransform>().anchoredPosition = lerpTo;
                lerp = false;
                GetComponent<ScrollRect>().velocity = Vector2.zero;
            }
        }
    }

    private int getNearestPage()
    {
        Vector2 currentPosition = container.GetComponent<RectTransform>().anchoredPosition;

        float distance = float.MaxValue;
        // Starts from the current page, so with no pages the current index is returned; ties keep
        // the lower index.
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
