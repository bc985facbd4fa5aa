/*
 * Finds a component of type T on the same GameObject on first read and caches it; a null result is
 * searched again next time.
 */
using UnityEngine;

namespace Call911.General
{
    public abstract class BaseComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private T baseObject;

        public T BaseObject
        {
            get
            {
                if (baseObject != null)
                    return baseObject;

                return baseObject = gameObject.GetComponent<T>();
            }
        }
    }
}
