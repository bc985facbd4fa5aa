/*
 * Declares an empty component class with no members of its own.
 */
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;

namespace Call911.Loaders
{
    public class Loader : MonoBehaviour
    {
    }
}
