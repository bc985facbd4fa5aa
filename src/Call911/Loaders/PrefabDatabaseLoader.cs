/*
 * Declares an empty component class with no members of its own.
 */
using UnityEngine;
using Call911.Generators;
using Call911.Assets;
namespace Call911.Loaders
{
	
	public class PrefabDatabaseLoader : MonoBehaviour {

	}
}
