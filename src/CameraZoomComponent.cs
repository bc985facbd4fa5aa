/*
 * Zooms the main orthographic camera between per-orientation bounds in fixed steps and tracks the
 * zoom as a normalized zoomLevel. ZoomIncrease and ZoomDecrease change orthographicSize, clamp it,
 * and then recompute zoomLevel. On an orientation change the saved zoomLevel is mapped into the
 * new orientation's range so the relative zoom is kept. testText must be assigned, since every
 * recompute writes to it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CameraZoomComponent : MonoBehaviour
{
    /// <summary>
    /// Orthographic size bounds keyed by orientation; every orientation used must have an entry in
    /// both dictionaries.
    /// </summary>
    private Dictionary<GameOrientation.ORIENTATION_MODE, float> MAX_ZOOM = new Dictionary<GameOrientation.ORIENTATION_MODE, float>() 
    { 
        { GameOrientation.ORIENTATION_MODE.LANDSCAPE, 80 },
        { GameOrientation.ORIENTATION_MODE.PORTRAIT, 140 }
    };

    private Dictionary<GameOrientation.ORIENTATION_MODE, float> MIN_ZOOM = new Dictionary<GameOrientation.ORIENTATION_MODE, float>()
    {
        { GameOrientation.ORIENTATION_MODE.LANDSCAPE, 20 },
        { GameOrientation.ORIENTATION_MODE.PORTRAIT, 40 }
    };
    private const float ZOOM_DELTA = 5f;
    public float zoomLevel = 0f;

    public Text testText;

    private void Start()
    {
        setZoomLevel();
        ScreenOrientationComponent.onScreenOrientationChange += OnScreenOrientationChange;
    }

    private void OnDestroy()
    {
        ScreenOrientationComponent.onScreenOrientationChange -= OnScreenOrientationChange;
    }

    private void OnScreenOrientationChange(GameOrientation.ORIENTATION_MODE orientationState)
    {
        // Restores the relative zoom in the new range, e.g. zoomLevel 0.5 switching to portrait
        // gives (140-40)*0.5+40 = 90.
        Camera.main.orthographicSize = (MAX_ZOOM[orientationState] - MIN_ZOOM[orientationState]) * zoomLevel + MIN_ZOOM[orientationState];
        setZoomLevel();
    }

    public void ZoomIncrease()
    {
        // Steps by 5 and then clamps, e.g. a landscape size of 78 becomes 83 and then 80.
        if (Camera.main.orthographicSize < MAX_ZOOM[GameOrientation.current])
            Camera.main.orthographicSize += ZOOM_DELTA;
        if (Camera.main.orthographicSize > MAX_ZOOM[GameOrientation.current])
            Camera.main.orthographicSize = MAX_ZOOM[GameOrientation.current];
        setZoomLevel();
    }

    public void ZoomDecrease()
    {
        if (Camera.main.orthographicSize > MIN_ZOOM[GameOrientation.current])
            Camera.main.orthographicSize -= ZOOM_DELTA;
        if (Camera.main.orthographicSize < MIN_ZOOM[GameOrientation.current])
            Camera.main.orthographicSize = MIN_ZOOM[GameOrientation.current];
        setZoomLevel();
    }

    private void setZoomLevel()
    {
        // Normalizes size to 0..1 for the current orientation, e.g. landscape size 50 gives
        // (50-20)/(80-20) = 0.5.
        zoomLevel = (Camera.main.orthographicSize - MIN_ZOOM[GameOrientation.current]) / (MAX_ZOOM[GameOrientation.current] - MIN_ZOOM[GameOrientation.current]);
        testText.text = "Zoom= " + zoomLevel.ToString();
    }
}
