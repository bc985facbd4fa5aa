/*
 * Maps each scale level to a display label and a multiplier, e.g. MEDIUM to "Medium" and 1.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleHelper  
{
	[SerializeField]
	public enum SCALE { SMALL, MEDIUM, BIG };
	public static Dictionary< SCALE, string > scaleText = new Dictionary< SCALE, string >()
	{
		{ SCALE.SMALL, "Small" },
		{ SCALE.MEDIUM, "Medium" },
		{ SCALE.BIG, "Big" }
	};
	/// <summary>
	/// The multipliers are relative to SMALL at 1.0.
	/// </summary>
	public static Dictionary< SCALE, float > scaleValue = new Dictionary< SCALE, float>()
	{
		{ SCALE.SMALL, 1.0f },
		{ SCALE.MEDIUM, 1.5f },
		{ SCALE.BIG, 2.0f }
	};
}
