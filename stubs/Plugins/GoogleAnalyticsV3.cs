// Stands in for the Google Analytics plug-in: a plain stand-in that writes each call as one log line.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	static GoogleAnalyticsV3 instance;

	// The scene's instance, or a new one that survives scene loads.
	public static GoogleAnalyticsV3 getInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("GAv3");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<GoogleAnalyticsV3>();
		}
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	public void StartSession()
	{
		Debug.Log("Analytics: session started");
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("Analytics: event " + category + " / " + action + " / " + label + " / " + value);
	}
}
