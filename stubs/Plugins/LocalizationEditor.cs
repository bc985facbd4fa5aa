// Stands in for the localization plug-in: a plain stand-in that reads the language files
// StreamingAssets/Languages/<set>.txt (lines `"key": "value",`) and fills texts from them.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace LocalizationEditor
{
	public static class LEManager
	{
		static string currentLocSet = "en-US";
		// Loaded on first use, dropped when the set changes.
		static Dictionary<string, string> strings;

		public static string CurrentLocSet
		{
			get { return currentLocSet; }
			set
			{
				currentLocSet = value;
				strings = null;
			}
		}

		static Dictionary<string, string> Strings
		{
			get
			{
				if (strings == null)
				{
					strings = new Dictionary<string, string>();
					string path = Application.streamingAssetsPath + "/Languages/" + currentLocSet + ".txt";
					if (File.Exists(path))
					{
						addDictionary(path);
					}
					else
					{
						Debug.LogError("No language file: " + path);
					}
				}
				return strings;
			}
		}

		// A missing key comes back as the key itself.
		public static string Get(string key)
		{
			string value;
			return Strings.TryGetValue(key, out value) ? value : key;
		}

		public static string GetLocString(string key)
		{
			return Get(key);
		}

		// Merges a file of the same form into the current set; its keys win.
		public static void addDictionary(string filePath)
		{
			Dictionary<string, string> into = Strings;
			foreach (string raw in File.ReadAllLines(filePath))
			{
				string line = raw.Trim();
				int sep = line.IndexOf("\":");
				if (!line.StartsWith("\"") || sep < 0)
				{
					continue;
				}
				string value = line.Substring(sep + 2).Trim().TrimEnd(',').Trim();
				if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
				{
					value = value.Substring(1, value.Length - 2);
				}
				into[line.Substring(1, sep - 1)] = value.Replace("\\n", "\n").Replace("\\\"", "\"");
			}
		}
	}

	// Keeps the Text on its object showing the current set's string for localized_string_key.
	public class LELocalize : MonoBehaviour
	{
		public string localized_string_key;

		string shownKey;
		string shownSet;

		void Start()
		{
			Localize();
		}

		void Update()
		{
			if (shownKey != localized_string_key || shownSet != LEManager.CurrentLocSet)
			{
				Localize();
			}
		}

		void Localize()
		{
			shownKey = localized_string_key;
			shownSet = LEManager.CurrentLocSet;
			if (!string.IsNullOrEmpty(shownKey))
			{
				GetComponent<Text>().text = LEManager.Get(shownKey);
			}
		}
	}
}
