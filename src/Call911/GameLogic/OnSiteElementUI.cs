using UnityEngine;

namespace Call911.GameLogic
{
	/// <summary>
	/// Icon of a scene element or team member on the report's on-site panel.
	/// </summary>
	public class OnSiteElementUI : MonoBehaviour
	{
	}
}
