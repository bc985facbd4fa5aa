/*
 * Prepares required game content before play. On load it registers one required asset bundle and
 * one required city map, then runs a coroutine that first loads asset bundles from disk and, if
 * that leaves them unloaded, downloads each required bundle while the network is reachable. Next
 * it downloads each map whose file is absent, and finally it hides the loading screen. A failed
 * bundle load shows an error popup through NotificationHelper, whose static isError flag ends the
 * coroutine before any map work. When offline, checkNetworkReachability shows a no-connection
 * popup with Application.Quit as its callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Call911.General;

public class ExternalAssetsManager : Singleton< ExternalAssetsManager >
{
	/// <summary>
	/// Makes init idempotent, so calling load again does not add the same map and bundle a second
	/// time.
	/// </summary>
	private bool isInitialized;
	private readonly List< ContentInfo > requiredMaps = new List< ContentInfo >();
	private readonly List< ContentInfo > requiredAssetBundles = new List< ContentInfo >();

	private void init()
	{
		if( !isInitialized )
		{	
			requiredMaps.Add( new ContentInfo( "default city", "150921582", Application.persistentDataPath + "/Maps/150921582.xml" ) );
			requiredAssetBundles.Add( new ContentInfo( "calls", "0", AssetBundleManager.instance.assetBundleDir + "/" + AssetBundleManager.REQUIRED_BUNDLE_NAME ) );
		
			isInitialized = true;
		}
	}

	public void load()
	{
		init();
		StartCoroutine( getRequiredContentCoroutine() );
	}

	private IEnumerator getRequiredContentCoroutine()
	{
		// Bundles already on disk are tried first, and downloading happens only if the manager is
		// still unloaded after this.
		yield return AssetBundleManager.instance.loadAssetBundles( true );
		if( !AssetBundleManager.instance.isLoaded )
		{
			foreach ( ContentInfo requiredAssetBundle in requiredAssetBundles )
			{
				if ( checkNetworkReachability() )
				{
					Debug.Log( "On Download Game Content!" );
					yield return AssetBundleManager.instance.downloadAssetBundle( requiredAssetBundle.name );
				}
			}
		}

		// The isError check keeps this from stacking a second error popup over one already shown.
		if( !AssetBundleManager.instance.isLoaded && !NotificationHelper.isError )
		{
			Debug.Log( "Asset Bundle loading error!!!" );
			NotificationHelper.displayErrorPopup( "popup.message.loading_error" );
			yield break;
		}

		// Stops even when the bundles did load, so maps are never fetched after an error was
		// flagged.
		if( NotificationHelper.isError ) 
		{
			yield break;
		}

		foreach ( ContentInfo requiredMap in requiredMaps )
		{
			// An existing map file skips its download; when offline the reachability check shows
			// its popup and the map is skipped.
			if( !File.Exists( requiredMap.path ) && checkNetworkReachability() )
			{
				GoogleAnalyticsV3.getInstance().LogEvent( "MENU", "DOWNLOAD", requiredMap.id, 0 );
				
				if(!TipManager.instance.abortButton.gameObject.activeSelf || !TipManager.instance.abortButtonMobile.gameObject.activeSelf)
				{
					TipManager.instance.abortButton.gameObject.SetActive( true );
					TipManager.instance.abortButtonMobile.gameObject.SetActive( true );
				}
				
				yield return MapDownloader.instance.GetCity ( requiredMap.id, requiredMap.name );
			}
		}

		turnOffLoader();
	}

	public bool checkNetworkReachability()
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			if( TipManager.instance.tip.activeSelf || TipManager.instance.tipMobile.activeSelf ) 
			{
				TipManager.instance.tip.SetActive( false );
				TipManager.instance.tipMobile.SetActive( false );
			}
			
			PopUpManager.instance.displayPopUp( LocalizationEditor.LEManager.Get( "popup.message.no_connection" ), Application.Quit );
			return false;
		}
		return true;
	}

	public void turnOffLoader()
	{
		// Does nothing unless a loader is showing, and the main buttons are restored only when
		// neither close-tip button is visible.
		if( TipManager.instance.loader.activeSelf || TipManager.instance.loaderMobile.activeSelf )  
		{
			TipManager.instance.loader.SetActive( false );
			TipManager.instance.loaderMobile.SetActive( false );
			TipManager.instance.abortButton.gameObject.SetActive( false );
			TipManager.instance.abortButtonMobile.gameObject.SetActive( false );	
			if( !TipManager.instance.closeTipButton.gameObject.activeSelf && !TipManager.instance.closeTipButtonMobile.gameObject.activeSelf ) 
			{
				TipManager.instance.setButtonsVisible( true );
			}
		} 
	}
}
