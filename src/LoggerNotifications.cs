/*
 * Keeps the 50 most recent log entries, dropping the oldest on overflow, and joins them oldest
 * first with newlines; with no entries it returns an empty string.
 */
using System.Collections.Generic;

using UnityEngine;
using Call911.General;

public class LoggerNotifications
{
	private const int NUMBER_OF_LOGS = 50;

	private List<string> lastLogs = new List<string>();
	
	public void AddLog(string type, string message, string stackTrace)
	{
		if(lastLogs.Count >= NUMBER_OF_LOGS)
		{
			lastLogs.RemoveAt(0);
		}
		lastLogs.Add("[" + type + "]\n" + message + "\n" + stackTrace);
	}
	
	public string GetLastLogs()
	{
		return string.Join("\n", lastLogs.ToArray());
	}
}
