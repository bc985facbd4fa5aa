/*
 * Reuses instances of a reference type: GetObject pops a returned instance or creates a new one,
 * and ReturnObject runs the optional clear delegate before pushing it back.
 */
using System;
using System.Collections.Generic;


namespace Call911.General
{
	public class SimplePool<T> where T : class, new()
	{
		public SimplePool(Action<T> clearFunction = null)
		{
			this.clearDelegate = clearFunction;
		}

		public T GetObject()
		{
			if (this.objects.Count > 0)
			{
				return this.objects.Pop();
			}

			return new T();
		}

		public void ReturnObject(T obj)
		{
			if (this.clearDelegate != null)
			{
				this.clearDelegate(obj);
			}

			this.objects.Push(obj);
		}

		private Action<T> clearDelegate;

		private Stack<T> objects = new Stack<T>();
	}
}
