/*
 * Runs a horizontal, page-snapping carousel inside a ScrollRect, filled with one City panel per
 * campaign scenario. Init takes the content rect, treats each child as a page, lays them out one
 * page width apart and jumps to page 0. Drags are measured from the first OnDrag to OnEndDrag; a
 * short fast swipe moves one page, anything else eases to the nearest page in Update. Each page
 * change is copied to synchronizedWindow's currentPage, so that reference must be set.
 */
using UnityEngine;
using LocalizationEditor;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

using Call911.Assets;
using System.Xml;
using Call911.GameLogic;
using Call911.General;

public class CityWindow : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    public RectTransform screensContainer;
    public UnityEngine.UI.Button prevButton;
    public UnityEngine.UI.Button nextButton;

    public int pageCount;
    public int currentPage;
    public int containerPoz;
    public int width;
	/// <summary>
	/// While true, Update eases the content toward lerpTo; dragging or arriving clears it.
	/// </summary>
	bool lerp;
	Vector2 lerpTo;
	List<Vector2> pagePositions = new List<Vector2>();
	bool _dragging;
	
	float _timeStamp;
	Vector2 _startPosition;
	
	/// <summary>
	/// Fraction of the remaining distance covered per second when easing; 10 at a 0.016 s frame
	/// closes 16% of the gap.
	/// </summary>
	public float decelerationRate = 10f;
	public float fastSwipeThresholdTime = 0.3f;
	public int fastSwipeThresholdDistance = 100;
	/// <summary>
	/// Set to one page width in setPagePostions, so a swipe of a full page or more is treated as a
	/// normal drag.
	/// </summary>
	int _fastSwipeThresholdMaxLimit;

    public string cityPrefabName;
    public CityWindow synchronizedWindow;

	// Use this for initialization
	void Start () {
		nextButton.onClick.AddListener (NextPage);
		prevButton.onClick.AddListener(PrevPage);
		lerp = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(lerp)
		{
			
			// Capped at 1 so a long frame snaps to the target instead of overshooting.
			float decelerate = Mathf.Min (decelerationRate * Time.deltaTime, 1f);
			screensContainer.anchoredPosition = Vector2.Lerp (screensContainer.anchoredPosition, lerpTo, decelerate);

            // Snaps once within 0.5 units, since squared distance under 0.25 means distance under
            // 0.5.
            if (Vector2.SqrMagnitude(screensContainer.anchoredPosition - lerpTo) < 0.25f) {

                screensContainer.anchoredPosition = lerpTo;
				lerp = false;
				// Zeroing the ScrollRect velocity stops its own inertia from carrying the content
				// past the page.
				GetComponent<ScrollRect>().velocity = Vector2.zero;
			}
		}
	}

    public void Init () {
        screensContainer = GetComponent<ScrollRect>().content;

        // Every direct child of the content counts as a page, so non-page children would shift the
        // layout.
        pageCount = screensContainer.transform.childCount;
        setPagePostions();
        SetPage(0);
        
    }


	void OnRectTransformDimensionsChange () {

        // Layout is only redone once pages exist; resetWidth sets pageCount to 0, which skips this
        // until Init runs again.
        if(pageCount > 0) {

            screensContainer.sizeDelta = Vector2.zero;
            setPagePostions();
			SetPage(currentPage);

            Debug.Log("OnRectTransformChanege: " + Time.time);

        }

	}

	void PrevPage()
	{
        LerpToPage (currentPage - 1);
    }

    void NextPage()
	{
        LerpToPage (currentPage + 1);
	}
	void LerpToPage (int aPageIndex)
    {

        // Clamping makes PrevPage on the first page and NextPage on the last page stay put.
        aPageIndex = Mathf.Clamp (aPageIndex, 0, pageCount - 1);
        lerpTo = pagePositions [aPageIndex];
		lerp = true;
		currentPage = aPageIndex;
        synchronizedWindow.currentPage = aPageIndex;
    }

	public int CurrentScreen()
	{
		float offset = Math.Abs(screensContainer.offsetMin.x);

		// The offset is clamped inside the container so the computed index stays below pageCount;
		// with containerPoz 2400, 3 pages and offset 1000, t is 1.25 and page 1 is returned.
		offset = Mathf.Clamp(offset, 1, containerPoz - 1);
		float t = offset/containerPoz * pageCount;
		return ((int)(t));
	}

    /// <summary>
    ///     Set posisitions for single page of the window
    /// </summary>
    public void setPagePostions() {

        int width_half = 0;
        int width_sum = 0;
        // Each page is as wide as the content rect before it is resized.
        width =  (int)screensContainer.rect.width;
        width_half = width/2;
        // Example: width 800 and 3 pages give width_sum 2400 and width_half 400.
        width_sum = width*pageCount;

        _fastSwipeThresholdMaxLimit = width;
        Vector2 screensContainerSize = new Vector2 (width_sum, 0);
        screensContainer.sizeDelta = screensContainerSize;
        // Integer division; this centring is replaced as soon as SetPage runs.
        Vector2 screensContainerCenter = new Vector2 (width_sum / 2, 0);
        screensContainer.anchoredPosition = screensContainerCenter;
        
        pagePositions.Clear();

        for (int i = 0; i < pageCount; i++) {

            RectTransform child = screensContainer.transform.GetChild(i).GetComponent<RectTransform>();
            // With the example numbers, children land at x -800, 0 and 800.
            Vector2 childPosition = new Vector2(i * width - width_sum / 2 + width_half, 0);
            child.anchoredPosition = childPosition;
            // The content must move opposite to a page to show it, so stored positions are 800, 0
            // and -800.
            pagePositions.Add(-childPosition);
        }
    }
	
	public void SetPage (int aPageIndex)
	{
        aPageIndex = Mathf.Clamp(aPageIndex, 0, pageCount - 1);

        // Jumps without easing, unlike LerpToPage.
        screensContainer.anchoredPosition = pagePositions[aPageIndex];
		currentPage = aPageIndex;
        synchronizedWindow.currentPage = aPageIndex;
    }

	int GetNearestPage ()
	{

        Vector2 currentPosition = screensContainer.anchoredPosition;

        float distance = float.MaxValue;
		// Starts from the current page, which is kept if there are no positions to test.
		int nearestPage = currentPage;
		
		for (int i = 0; i < pagePositions.Count; i++)
		{
			float testDist = Vector2.SqrMagnitude (currentPosition - pagePositions [i]);
			if (testDist < distance) {
				distance = testDist;


                nearestPage = i;
			}
		}
		
		return nearestPage;
	}

    #region IBeginDragHandler implementation
    public void OnBeginDrag (PointerEventData aEventData)
    {
        // Stopping the easing lets the drag move the content freely, and clearing _dragging makes
        // the first OnDrag record the start.
        lerp = false;
		_dragging = false;
    }

    #endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData aEventData)
	{
		// Positive when the content moved left, meaning the user swiped toward the next page.
		float dragDistance = _startPosition.x - screensContainer.anchoredPosition.x;

		// Example: a 150 unit swipe in 0.2 s with 800 wide pages passes all three tests and moves
		// one page.
		if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime && Mathf.Abs(dragDistance) > fastSwipeThresholdDistance && Mathf.Abs (dragDistance) < _fastSwipeThresholdMaxLimit) {
			
			if (dragDistance > 0) {
			
				NextPage();
			}
            else {
				
				PrevPage();

            }

		}
        else {
			
			// Slow or long drags settle on whichever page position is closest.
			LerpToPage(GetNearestPage());
			
		}
		
		_dragging = false;

	}
	#endregion

	#region IDragHandler implementation
	
	public void OnDrag (PointerEventData aEventData)
	{
		if (!_dragging)
		{
			_dragging = true;
			// Unscaled time keeps swipe timing correct while the game's time scale is changed.
			_timeStamp = Time.unscaledTime;
			_startPosition = screensContainer.anchoredPosition;
		}
	}
	#endregion

    /// <summary>
    ///     Career mode called when clicked on play screen, when childCount in container, it is ready to be filled
    /// </summary>
    public void startCampaign() {

        // Filling only when empty keeps repeated calls from adding duplicate city panels.
        if (screensContainer.childCount == 0) {
            fillCampaignScreen();
            
        }
    }
    /// <summary>
    /// Creates ui elemnts for each city
    /// </summary>
    public void fillCampaignScreen() {

        foreach (var level in PlayerProfileManager.profileInstance.campaign.levelList) {
            
            addCityLevels(level.cityName, level);
        }

        // Init must follow the spawning so the page count and positions include the new panels.
        Init();
    }
    /// <summary>
    /// Creates ui element for a singel city
    /// </summary>
    /// <param name="cityname"></param>
    /// <param name="scenario"></param>
	public void addCityLevels(string cityname, Scenario scenario) {
        GameObject cityObject = Singleton<PrefabsDatabase>.instance.Spawn(cityPrefabName);
        
        // The scenario keeps a reference to its City component; City.Start later looks the
        // scenario up by the Title text set below.
        scenario.menuUIelement = cityObject.GetComponent<City>(); //Add City script in City Obj for later reference

        Transform headerTxt = cityObject.transform.FindChild("Title");
        headerTxt.GetComponent<Text>().text = cityname;
        scenario.menuUIelement.cityId = scenario.cityId;

        if(scenario.locked) {
            scenario.menuUIelement.lockImg();
        }

        // Passing false keeps the prefab's local layout instead of its world position.
        cityObject.transform.SetParent(screensContainer, false);
       

    }

    private string getCollectedReputation(string path) {
        XmlReader reader = XmlReader.Create(path);
        reader.ReadToFollowing("globalStatistics");
        reader.ReadToDescendant("reputation");
        // ReadToDescendant leaves the reader on the reputation start tag; ReadStartElement moves
        // onto its text so Value returns the text.
        reader.ReadStartElement();
        string reputation = reader.Value;
        reader.Close();
        return reputation;
    }

    /// <summary>
    /// Resets container anchors, offsets and page count for this window
    /// </summary>
    public void resetWidth() {

        // Stretches the content over the whole viewport with zero offsets, undoing the size and
        // position set by setPagePostions.
        screensContainer.anchorMin = new Vector2(0, 0);
        screensContainer.anchorMax = new Vector2(1, 1);
        screensContainer.pivot = new Vector2(0.5f, 0.5f);

        screensContainer.offsetMin = new Vector2(0, 0);
        screensContainer.offsetMax = new Vector2(0, 0);
        pageCount = 0;
    }

}
