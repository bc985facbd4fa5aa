/*
 * Groups behaviours tagged with an ID so they can be looked up or switched on and off together;
 * ScreenOrientationComponent enables them in portrait and disables them in landscape.
 */
using UnityEngine;
using System;

[Serializable]
public class PortraitComponent 
{
	public PortraitMode.ID id;
	public MonoBehaviour component;
}

[Serializable]
public class PortraitMode
{
	public PortraitComponent[] behaviours;

	public enum ID
	{
		NONE,
		MANAGEMENT
	}
	
	public MonoBehaviour GetBehaviour( ID id ) 
	{
		// Returns the first behaviour with the id, or null if none matches.
		foreach ( PortraitComponent portraitComponent in behaviours )
		{
			if( portraitComponent.id == id )
			{
				return portraitComponent.component;
			}
		}
		return null;
	}

	
	public void SetEnabled() 
	{
		if( behaviours != null ) 
		{
			foreach (PortraitComponent portraitComponent in behaviours )
			{
				portraitComponent.component.enabled = true;
			}
		}
	}
	
	public void SetDisabled() 
	{
		if( behaviours != null ) 
		{
			foreach (PortraitComponent portraitComponent in behaviours )
			{
				portraitComponent.component.enabled = false;
			}
		}
	}
}
