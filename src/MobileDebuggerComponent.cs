/*
 * Shows or hides the debugger objects from the saved preference on start, and lets typed codes
 * toggle them, saving the choice to PlayerPrefs.
 */
using UnityEngine;

using Call911.General;

public class MobileDebuggerComponent : Singleton< MobileDebuggerComponent >
{
	public GameObject[] debugger;

	private void Start()
	{
		switchDebugger( Preferences.showDebugger );
	}

	public void switchDebugger( bool showDebugger )
	{
		if( debugger != null )
		{
			foreach ( GameObject obj in debugger )
			{
				// Skips unassigned or destroyed entries.
				if ( obj )
				{
					obj.SetActive( showDebugger );
				}
			}
			
			// Writes PlayerPrefs only on a real change; a null array skips both showing and
			// saving.
			if ( Preferences.showDebugger != showDebugger )
			{
				Preferences.showDebugger = showDebugger;
				PlayerPrefs.SetInt( "showDebugger", Preferences.showDebugger ? 1 : 0 );
			}
		}
	}

	public bool checkDebuggerCode( string code )
	{
		switch ( code )
		{
			case "showdebugger":
				switchDebugger( true );
				return true;
			case "hidedebugger":
				switchDebugger( false );
				return true;
			default:
				return false;
		}
	}
}
