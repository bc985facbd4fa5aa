/*
 * Extends Dictionary so key errors name the offending key. The indexer rethrows missing-key and
 * argument errors as exceptions carrying the key, and their three-argument constructors log it via
 * Utils.checkKey. Add logs a duplicate with a stack trace instead of throwing. Both members hide
 * the base ones with new, so this applies only through a NiceDictionary-typed reference.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace Assets.Scripts.General
{
	public class NiceKeyNotFoundException<TKey> : KeyNotFoundException
	{
		public NiceKeyNotFoundException(TKey key, string message) : base(message)
		{
			this.Key = key;
		}

		public NiceKeyNotFoundException(TKey key, string message, Exception innerException) : base(message, innerException)
		{
			// Logging happens only in this constructor, which is the one the dictionary indexer
			// uses.
			Debug.LogError("Key/ID Not Found: '" + Utils.checkKey(key.ToString()) + "'");
			this.Key = key;
		}

		public TKey Key { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} - {1}", Key, base.ToString());
		}
	}
	

	public class NiceArgumentException<TKey> : ArgumentException
	{
		public NiceArgumentException(TKey key, string message) : base(message)
		{
			this.Key = key;
		}

		public NiceArgumentException(TKey key, string message, Exception innerException) : base(message, innerException)
		{
			Debug.LogError("Argument Exception (Key/ID problem): '" + Utils.checkKey(key.ToString()) + "'");
			this.Key = key;
		}

		public TKey Key { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} - {1}", Key, base.ToString());
		}
	}
		
	public class NiceDictionary<TKey, TVal> : Dictionary<TKey, TVal>
	{
		public NiceDictionary() : base()
		{
			
		}

		public new TVal this[TKey key]
		{
			get
			{
				try
				{
					return base[key];
				}
				catch (KeyNotFoundException ex)
				{
					// Only the caught exception's message and inner exception are passed on, not
					// the exception itself.
					throw new NiceKeyNotFoundException<TKey>(key, ex.Message, ex.InnerException);
				}
			}
			set
			{
				try
				{
					base[key] = value;
				}
				catch (KeyNotFoundException ex)
				{
					throw new NiceKeyNotFoundException<TKey>(key, ex.Message, ex.InnerException);
				}
				catch (ArgumentException ex)
				{
					throw new NiceArgumentException<TKey>(key, ex.Message, ex.InnerException);
				}



			}
		}

		public new void Add(TKey key, TVal value)
		{
			// On a duplicate the first value stays and execution continues.
			if (!this.ContainsKey (key))
				base.Add (key, value);
			else
				Debug.LogError ("Key/ID already exists error: '" + Utils.checkKey(key.ToString()) + "' \n"+UnityEngine.StackTraceUtility.ExtractStackTrace());
		}
	}
}
