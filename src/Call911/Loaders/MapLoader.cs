/*
 * Declares an empty component class with no members of its own.
 */
using UnityEngine;
using Call911.General;
using Call911.Managers;

namespace Call911.Loaders
{
	public class MapLoader : MonoBehaviour {


	}
}
