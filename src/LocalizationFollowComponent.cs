/*
 * Follows the device's GPS position and places a pointer arrow on the city map while the game is
 * in deployment or duty mode. run starts one polling coroutine that starts the location service,
 * calls localize every five seconds, and on exit hides the pointer, stops the service and clears
 * the debug texts. localize reads the last fix and, if it falls inside the city's bounds widened
 * by half a degree, converts it to map coordinates and moves the pointer. changeVisibilityStatus
 * switches this off and hides the pointer without stopping the coroutine.
 */
using UnityEngine;
using System.Collections;
using Call911.General;
using Call911.Managers;
using UnityEngine.UI;

public class LocalizationFollowComponent : Singleton<LocalizationFollowComponent>
{
    public GameObject pointer;
    /// <summary>
    /// Set only by the coroutine, so a second run call while it is active starts nothing.
    /// </summary>
    private bool isRunning = false;
    private const float DELAY = 5f;
    private const float LOCALIZATION_EXTENSION = 0.5f;
    private bool isEnabled = true;
    public Text latTestText;
    public Text lonTestText;

    /// <summary>
    /// Sets the position of the localization arrow.
    /// </summary>
    /// <param name="point">Position vector in Unity coords system.</param>
    private void setPointerPosition(Vector3 point)
    {
        // The first fix inside the city bounds shows the pointer again after the coroutine or
        // changeVisibilityStatus hid it.
        if (!pointer.activeSelf)
            pointer.SetActive(true);
        pointer.GetComponent<RectTransform>().anchoredPosition = new Vector2(point.x, point.y);
    }

    /// <summary>
    /// Starts localization following.
    /// </summary>
    public void run()
    {
        if (!isRunning)
            StartCoroutine(locationControl());
    }

    /// <summary>
    /// Coroutine for localization follwoing and controlling.
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator locationControl()
    {
        isRunning = true;
        Input.location.Start();
        Debug.Log("On START localization follow");
        // The mode flags are checked once per cycle, so the coroutine may end up to five seconds
        // after both modes turn off.
        while (GameManager.instance.deploymentMode || GameManager.instance.dutyMode)
        {
            localize();
            yield return new WaitForSeconds(DELAY);
        }
        isRunning = false;
        pointer.SetActive(false);
        Input.location.Stop();
        Debug.Log("On END localization follow");
        latTestText.text = string.Empty;
        lonTestText.text = string.Empty;
    }

    /// <summary>
    /// Executes the localization, determines the positin of a player and sets the arrow.
    /// </summary>
    private void localize()
    {
        /// Default position: Warsaw, Center
        double latitude = 52.2318375;
        double longitude = 21.0059935;
        // When disabled, each poll does nothing, leaving the pointer hidden and the texts
        // unchanged.
        if (isEnabled)
        {
            if (Input.location.isEnabledByUser)
            {
                latitude = Input.location.lastData.latitude;
                longitude = Input.location.lastData.longitude;
            }
            else
            {
                // With location services off for the user, the poll is skipped and the pointer and
                // texts keep their last state.
                return;
            }
            latTestText.text = "Lat= " + latitude.ToString();
            lonTestText.text = "Lon= " + longitude.ToString();
            // Latitude is compared against the y bounds and longitude against the x bounds, each
            // widened by 0.5 on both sides; fixes outside are only logged.
            if (latitude > (GameManager.instance.cityData.ymin - LOCALIZATION_EXTENSION)
                && latitude < (GameManager.instance.cityData.ymax + LOCALIZATION_EXTENSION)
                && longitude > (GameManager.instance.cityData.xmin - LOCALIZATION_EXTENSION)
                && longitude < (GameManager.instance.cityData.xmax + LOCALIZATION_EXTENSION))
            {
                // Only x and y of the converted point are used, as the pointer's anchored UI
                // position.
                Vector3 localizationPoint = GameManager.instance.latLonToVect(latitude, longitude);
                Debug.Log("Localization= " + localizationPoint);
                setPointerPosition(localizationPoint);
            }
            else
                Debug.Log("CityData= " + latitude + "- " + GameManager.instance.cityData.ymin + " " + GameManager.instance.cityData.ymax + "; " + longitude + "- " + GameManager.instance.cityData.xmin + " " + GameManager.instance.cityData.xmax);
        }
    }

    /// <summary>
    /// Hiding also stops localize from re-showing the pointer, since it returns early while
    /// isEnabled is false.
    /// </summary>
    public void changeVisibilityStatus(bool isVisible)
    {
        isEnabled = isVisible;
        if (!isVisible)
            pointer.SetActive(false);
    }
}
