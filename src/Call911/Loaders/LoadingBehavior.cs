using UnityEngine;

namespace Call911.Loaders
{
    /// <summary>
    /// Loading behavior.
    /// </summary>
    public class LoadingBehavior : MonoBehaviour
    {
    }
}
