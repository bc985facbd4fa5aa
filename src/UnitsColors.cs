using UnityEngine;
using Call911.General;

/// <summary>
/// Tag colour of each service ("police", "medical", "fire").
/// </summary>
public class UnitsColors : Singleton<UnitsColors>
{
	public Color police = Color.blue;
	public Color medical = Color.green;
	public Color fire = Color.red;

	public Color getColor(string vehicleType)
	{
		if (vehicleType == "fire")
			return fire;
		if (vehicleType == "medical")
			return medical;
		return police;
	}
}
