/*
 * Polls every half second for the device orientation. It rotates the screen to match when
 * auto-rotate allows, or back to the default when it does not, then updates
 * GameOrientation.current, swaps landscape and portrait layouts, toggles portrait behaviours and
 * raises onScreenOrientationChange. The order matters, because current is set from the new screen
 * orientation before layouts change and before subscribers such as LayoutsSwitchComponent read it.
 * orientationCamera_Click flips the mode by hand without rotating the screen.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ScreenOrientationComponent : MonoBehaviour 
{
	private const float DELAY = 0.5f;
	public delegate void ScreenOrientationEvent( GameOrientation.ORIENTATION_MODE orientationState );
	public static event ScreenOrientationEvent onScreenOrientationChange;

	public Layout[] layoutsContainer;
	public PortraitMode portrait;
	public Text infoText;

	private bool isActive = true;
	/// <summary>
	/// The last mode picked by the manual toggle, seeded from the tablet check like the other
	/// defaults.
	/// </summary>
	private DeviceOrientation previousOrientation = GameOrientationHelper.IsTablet() ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait;

	private void Start()
	{	
		// Reads the screen orientation Unity starts with, so current and the layouts are right
		// before the first poll.
		switchCameraOrientation( Screen.orientation );
		switchLayout();
		StartCoroutine ( checkScreenOrientationChange () );
	}

	private IEnumerator checkScreenOrientationChange() 
	{
		while ( isActive )
		{
			yield return new WaitForSeconds( DELAY );
			bool isAutoRotateEnabled = GameOrientationHelper.IsAutoRotateEnabled();
			// Acts when the screen or game mode disagrees with a known device orientation, or when
			// auto-rotate is off and the screen has left the default. E.g. a phone turned
			// LandscapeLeft with auto-rotate on and a Portrait screen matches the first case,
			// while a face-up device never does.
			if ( ( ( Screen.orientation != GameOrientationHelper.deviceToScreenOrientation[ Input.deviceOrientation ] || GameOrientation.current != GameOrientationHelper.deviceToGameOrientation[ Input.deviceOrientation ] ) 
			        && GameOrientationHelper.deviceToGameOrientation[ Input.deviceOrientation ] != GameOrientation.ORIENTATION_MODE.UNKNOWN ) 
				    || ( !isAutoRotateEnabled && Screen.orientation != GameOrientationHelper.defaultScreenOrientaion ) )
			{
				if ( isAutoRotateEnabled ) 
				{
					if ( Input.deviceOrientation == DeviceOrientation.LandscapeRight )
					{
						Screen.orientation = ScreenOrientation.LandscapeRight;

					} 
					else
					{
						Screen.orientation = GameOrientationHelper.deviceToScreenOrientation[ Input.deviceOrientation ];
					}
				} 
				else if( !isAutoRotateEnabled && Screen.orientation != GameOrientationHelper.defaultScreenOrientaion ) 
				{
					Debug.Log( "On screen change: " + Screen.orientation );
					Screen.orientation = GameOrientationHelper.defaultScreenOrientaion;
				}
				else 
				{
					// Reached when the device disagrees but auto-rotate is off and the screen is
					// already at the default, e.g. a locked phone turned sideways; nothing
					// changes, so the layouts and the event are skipped.
					continue;
				}
				switchCameraOrientation( Screen.orientation );
				switchLayout();
				if( onScreenOrientationChange != null ) 
				{
					onScreenOrientationChange(GameOrientation.current);
				}
				Debug.Log( "Screen Orientation: " + Screen.orientation + " <-> " + Input.deviceOrientation + " <-> " + GameOrientationHelper.deviceToScreenOrientation[ Input.deviceOrientation ] + " <-> Result:" + GameOrientation.current );
			}
		}
	}

	private void switchLayout()
	{
		if( isActive )
		{
			foreach ( Layout layout in layoutsContainer )
			{
				if( layout.portrait.activeSelf && GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE )
				{		
					layout.portrait.SetActive( false );
					layout.landscape.SetActive( true );
				}
				if( layout.landscape.activeSelf && GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT )
				{
					layout.landscape.SetActive( false ); 
					layout.portrait.SetActive( true );
				}
			}
			// In UNKNOWN neither branch runs, so the portrait behaviours keep their state.
			if( GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE )
			{
				portrait.SetDisabled();
			}
			
			if(  GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT )
			{
				portrait.SetEnabled();
			}
			infoText.text = GameOrientation.current.ToString();
		}
	}

	private void switchCameraOrientation( DeviceOrientation orientation )
	{
		switch( orientation ) 
		{
		case DeviceOrientation.LandscapeLeft:
		case DeviceOrientation.LandscapeRight:
			GameOrientation.current = GameOrientation.ORIENTATION_MODE.LANDSCAPE;
			break;
		case DeviceOrientation.Portrait:
		case DeviceOrientation.PortraitUpsideDown:
			GameOrientation.current = GameOrientation.ORIENTATION_MODE.PORTRAIT;
			break;
		}
	}
	
	private void switchCameraOrientation( ScreenOrientation orientation )
	{
		// Orientations other than the four upright ones leave current unchanged.
		switch( orientation ) 
		{
		case ScreenOrientation.LandscapeLeft:
		case ScreenOrientation.LandscapeRight:
			GameOrientation.current = GameOrientation.ORIENTATION_MODE.LANDSCAPE;
			break;
		case ScreenOrientation.Portrait:
		case ScreenOrientation.PortraitUpsideDown:
			GameOrientation.current = GameOrientation.ORIENTATION_MODE.PORTRAIT;
			break;
		}
	}
	
	private void OnDestroy()
	{
		isActive = false;
	}
	
	public void orientationCamera_Click()
	{
		if( previousOrientation == DeviceOrientation.Portrait )
		{
			previousOrientation = DeviceOrientation.LandscapeLeft;
			
		} else {
			previousOrientation = DeviceOrientation.Portrait;
		}
		switchCameraOrientation( previousOrientation );
		switchLayout();
		if( onScreenOrientationChange != null ) 
		{
			onScreenOrientationChange( GameOrientation.current );
		}
	}
}
