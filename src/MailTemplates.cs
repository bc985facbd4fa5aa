/*
 * Builds a bug-report mail body that wraps the given log with the game version, current screen
 * mode, device model and operating system.
 */
using UnityEngine;

public class MailTemplates {
	public static string errorLogMessage(string errorLog) {
		return "Please Enter your message here (describe how did you get the issue) \n\n\n\n________\n\nPlease Do Not Modify This" +
			   "\n\n=======\n\nLOGGER RESULT:\n\n" + errorLog + "\n=======\n\n" + "Game version: " +
				Call911.General.Singleton<PreferencesEdit>.instance.gameVersion + "\n\nScreen mode: " + GameOrientation.current +
				"\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n________";
	}
}
