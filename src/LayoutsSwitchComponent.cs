/*
 * Keeps each landscape/portrait pair matching GameOrientation.current, either by polling every
 * half second or, when auto check is off, by handling ScreenOrientationComponent's change event. A
 * pair is swapped only when its wrong half is active, so a pair hidden by deselectAll stays
 * hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Call911.General;

[Serializable]
public class Layout
{
	public GameObject landscape;
	public GameObject portrait;
}

public class LayoutsSwitchComponent : MonoBehaviour 
{
	public Layout[] layoutsContainer;
	public bool isAutoCheckEnabled = true;

	private bool isActive = true;
	/// <summary>
	/// OnEnable runs before Start on the first enable, so this flag stops that first OnEnable from
	/// starting a second polling loop.
	/// </summary>
	private bool isStarted = false;

	private void Start()
	{	
		isStarted = true;
		if ( isAutoCheckEnabled )
		{
			StartCoroutine( layoutSwitchChecker() );
		}
		else 
		{
			// The static event keeps this component referenced until OnDestroy removes the
			// handler.
			ScreenOrientationComponent.onScreenOrientationChange += OnScreenOrientationChange;
		}
	}

	private void OnScreenOrientationChange( GameOrientation.ORIENTATION_MODE orientationState ) 
	{
		switchLayout();
		Debug.Log( "OnScreenOrientationChange");
	}

	private IEnumerator layoutSwitchChecker()
	{
		while( isActive )
		{
			switchLayout();
			yield return new WaitForSeconds( 0.5f );
		}
	}

	private void OnEnable()
	{
		// Start does not run again, so the polling stopped by OnDisable restarts here.
		if ( isStarted && isAutoCheckEnabled )
		{
			StartCoroutine( layoutSwitchChecker() );
		}
	}

	private void OnDisable()
	{
		// Stops the polling while disabled; OnEnable restarts it.
		StopAllCoroutines();
	}
	
	private void OnDestroy()
	{
		isActive = false;
		if ( !isAutoCheckEnabled )
		{
			ScreenOrientationComponent.onScreenOrientationChange -= OnScreenOrientationChange;
		}
	}
	
	private void switchLayout()
	{
		foreach ( Layout layout in layoutsContainer )
		{
			if( GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE && layout.portrait.activeSelf )
			{		
				layout.portrait.SetActive( false );
				layout.landscape.SetActive( true );
			}
			else if( GameOrientation.current == GameOrientation.ORIENTATION_MODE.PORTRAIT && layout.landscape.activeSelf )
			{
				layout.landscape.SetActive( false ); 
				layout.portrait.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Hides both halves of every pair, and switchLayout will not show them again because it only
	/// swaps an active half.
	/// </summary>
	public void deselectAll()
	{
		foreach ( Layout layout in layoutsContainer )
		{
				layout.portrait.SetActive( false );
				layout.landscape.SetActive( false ); 
		}
	}
}
