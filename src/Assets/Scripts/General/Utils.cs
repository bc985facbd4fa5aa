/*
 * Formats a key for log messages, replacing an empty string with a placeholder.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
	internal class Utils
	{
		public Utils ()
		{

		}

		public static string checkKey (string key)
		{
			if (string.Empty.Equals (key))
				return "(empty key/ID)";
			return key;
		}
	}
}
