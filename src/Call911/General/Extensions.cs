/*
 * Extension helpers for Unity objects: a null check that also catches destroyed objects, cached
 * component lookup, running an action over matching components on an object or its children, and a
 * division that gives 0 for a non-positive divisor.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Call911.General
{
    public static class Extensions
    {
        public static bool IsNull<T>(this T obj) where T : class
        {
            // The Equals call catches destroyed Unity objects, which compare equal to null while
            // the reference itself is not null.
            return obj == null || obj.Equals(null);
        }

        public static T GetReference<T>(this GameObject go, ref T reference)
        {
            // A null lookup result is not cached, so the next call searches again.
            if (reference != null)
                return reference;

            return reference = go.GetComponent<T>();
        }

		public static void PerformActionOnChildren<T>(this GameObject parent, Action<T> action, bool includeDisabled = false) where T : class
		{
			// GetComponentsInChildren also returns matches on the parent itself, not just its
			// descendants.
			var components = parent.GetComponentsInChildren(typeof(T), includeDisabled).Cast<T>().Where(obj => obj != null);
			foreach (var component in components)
			{
				action.Invoke(component);
			}
		}

		public static void PerformActionOnComponents<T>(this GameObject go, Action<T> action) where T : class
		{
			var components = go.GetComponents(typeof(T)).Cast<T>().Where(obj => obj != null);
			foreach (var component in components)
			{
				action.Invoke(component);
			}
		}

		/// <summary>
		/// Performs the action on the components of specified class, which are in parent children.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="action">Action.</param>
		/// <param name="includeDisabled">If set to <c>true</c> include disabled objects.</param>
		/// <typeparam name="T">Class of component.</typeparam>
		public static void PerformActionOnChildren<T>(this Component parent, Action<T> action, bool includeDisabled = false) where T : class
		{
			var components = parent.GetComponentsInChildren(typeof(T), includeDisabled).Cast<T>().Where(obj => obj != null);
			foreach (var component in components)
			{
				action.Invoke(component);
			}
		}

		/// <summary>
		/// Performs the action on the direct children gameobjects.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="action">Action.</param>
		/// <param name="includeDisabled">Not used.</param>
		public static void PerformActionOnChildren(this Component parent, Action<GameObject> action , bool includeDisabled = false)
		{
			// Iterating a transform visits only its direct children, and the action receives each
			// child's GameObject rather than a component.
			foreach (Transform trans in parent.transform)
			{
					action.Invoke(trans.gameObject);
			}
		}

		public static void PerformActionOnComponents<T>(this Component component, Action<T> action) where T : class
		{
            // An exception from any action is logged, and the remaining components are skipped.
            try
            {
                var components = component.GetComponents(typeof(T)).Cast<T>().Where(obj => obj != null);
                foreach (var newComponent in components)
                {
                    action.Invoke(newComponent);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
		}

		public static float SafeDiv (this float a, float b){
			// Any divisor of zero or below gives 0; for example, 5 divided by 2 is 2.5, but 5
			// divided by 0 or by -2 is 0.
			return b > 0 ? (a/b) : 0; 
		}
    }
}
