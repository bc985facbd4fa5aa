/*
 * Treats the Escape key, which Unity also reports for the Android back button, as a back action
 * that calls changeStateWindow for every listed layout that is active.
 */
using UnityEngine;

using Call911.Managers;
using Call911.General;

public class MobileMenuManager : Singleton< MobileMenuManager >
{
	public GameObject[] layoutsList;

	private bool isMainMenuLevel = true;

	private void Update( )
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			back();
		}
	}

	public void back()
	{
		isMainMenuLevel = true;
		foreach ( GameObject layout in layoutsList) {
			if ( layout.activeSelf )
			{
				GUIMenuManager.instance.changeStateWindow( layout );
				isMainMenuLevel = false;
			}
		}
	}
}
