// Stands in for small plug-ins the game touches: the tooltip widget, the blur camera effect, the
// asset-bundle helpers and the touch examples. Plain stand-ins: they hold what the game sets.
using UnityEngine;

namespace Unitycoding.UIWidgets
{
	public class TooltipTrigger : MonoBehaviour
	{
		public string tooltip;
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Blur on the camera; draws nothing here.
	public class BlurOptimized : MonoBehaviour
	{
	}
}

namespace AssetBundles
{
	public static class Utility
	{
		// Name of the StreamingAssets/AssetBundles/<platform> folder; the game is built for Android.
		public static string GetPlatformName()
		{
			return "Android";
		}
	}
}

namespace TouchScript.Examples
{
	// Only named by `using`; a namespace reaches other assemblies only through a type in it.
	internal static class Marker
	{
	}
}
