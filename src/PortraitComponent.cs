/*
 * Holds the game's shared orientation state and the lookups used to drive it.
 * GameOrientation.current starts as landscape on tablets and portrait on phones, and
 * ScreenOrientationComponent updates it afterwards. The helper maps each Unity device orientation
 * to a screen orientation and a game mode, with face up, face down and unknown all mapping to
 * Unknown, and it detects tablets by the physical screen diagonal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Call911.General;
using Call911.Managers;

public class GameOrientation
{ 
	public enum ORIENTATION_MODE { LANDSCAPE, PORTRAIT, UNKNOWN}; 
	public static ORIENTATION_MODE current = GameOrientationHelper.IsTablet() ? ORIENTATION_MODE.LANDSCAPE : ORIENTATION_MODE.PORTRAIT;
}

public class GameOrientationHelper 
{
	/// <summary>
	/// Every DeviceOrientation value has an entry, so indexing with Input.deviceOrientation does
	/// not miss.
	/// </summary>
	public static Dictionary< DeviceOrientation, ScreenOrientation > deviceToScreenOrientation = new Dictionary<DeviceOrientation, ScreenOrientation>() 
	{
		{ DeviceOrientation.LandscapeLeft, ScreenOrientation.LandscapeLeft },
		{ DeviceOrientation.LandscapeRight, ScreenOrientation.LandscapeRight },
		{ DeviceOrientation.Portrait, ScreenOrientation.Portrait },
		{ DeviceOrientation.PortraitUpsideDown, ScreenOrientation.PortraitUpsideDown },
		{ DeviceOrientation.Unknown, ScreenOrientation.Unknown },
		{ DeviceOrientation.FaceDown, ScreenOrientation.Unknown },
		{ DeviceOrientation.FaceUp, ScreenOrientation.Unknown }
	};

	public static Dictionary< DeviceOrientation, GameOrientation.ORIENTATION_MODE > deviceToGameOrientation = new Dictionary<DeviceOrientation, GameOrientation.ORIENTATION_MODE>() 
	{
		{ DeviceOrientation.LandscapeLeft, GameOrientation.ORIENTATION_MODE.LANDSCAPE },
		{ DeviceOrientation.LandscapeRight, GameOrientation.ORIENTATION_MODE.LANDSCAPE },
		{ DeviceOrientation.PortraitUpsideDown, GameOrientation.ORIENTATION_MODE.PORTRAIT },
		{ DeviceOrientation.Portrait, GameOrientation.ORIENTATION_MODE.PORTRAIT },
		{ DeviceOrientation.Unknown, GameOrientation.ORIENTATION_MODE.UNKNOWN },
		{ DeviceOrientation.FaceDown, GameOrientation.ORIENTATION_MODE.UNKNOWN },
		{ DeviceOrientation.FaceUp, GameOrientation.ORIENTATION_MODE.UNKNOWN }
	};

	public static ScreenOrientation defaultScreenOrientaion = GameOrientationHelper.IsTablet() ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

	public static bool IsAutoRotateEnabled()
	{
		// A locked orientation preference reports auto-rotate off without querying Android.
		if( Preferences.lockOrientation ) 
		{
			return false;
		}
		using ( AndroidJavaClass actUnity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
			using AndroidJavaObject currentActivity = actUnity.GetStatic< AndroidJavaObject >( "currentActivity" );
			using AndroidJavaClass systemSettings = new AndroidJavaClass( "android.provider.Settings$System" );
			// Reads Android's accelerometer_rotation system setting through the current activity's
			// content resolver, and only the value 1 counts as enabled.
			var rotation = systemSettings.CallStatic< int >( "getInt", currentActivity.Call< AndroidJavaObject >( "getContentResolver" ), "accelerometer_rotation" );
			
			return rotation == 1;
		}
	}

	/// <summary>
	/// Identifies if device is tablet
	/// </summary>
	/// <returns><c>true</c> if this instance is tablet otherwise,<c>false</c>.</returns>
	public static bool IsTablet() 
	{
		bool isTablet = false;
		// The threshold is 6.5 inches; e.g. 1080 by 1920 pixels at 440 dpi is about 2.45 by 4.36
		// inches, a 5.0 inch diagonal, so that device counts as a phone.
		isTablet = DeviceDiagonalSizeInInches() > 6.5f;

		return isTablet;
	}

	/// <summary>
	/// Return device diagonal size in inches.
	/// </summary>
	/// <returns>The size in inches.</returns>
	public static float DeviceDiagonalSizeInInches () 
	{
		// Screen.dpi is a float, so these are float divisions; a dpi of 0 yields infinity, and
		// IsTablet then returns true.
		float screenWidth = Screen.width / Screen.dpi;
		float screenHeight = Screen.height / Screen.dpi;
		float diagonalInches = Mathf.Sqrt( Mathf.Pow( screenWidth , 2 ) + Mathf.Pow( screenHeight , 2 ) );
		
		Debug.Log("Getting device inches: " + diagonalInches);	
		
		return diagonalInches;
	}
}
