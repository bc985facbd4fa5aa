using UnityEngine;
using LocalizationEditor;

/// <summary>
/// Keeps the game's last logs from the first wake-up on; the report button mails them to the
/// developers after the player agrees.
/// </summary>
public class ErrorMailComponent : MonoBehaviour {

	public string emailAddress = "support@studio.example";
	public string topic = "Error report";

	// one log for the whole run, over scene loads
	static LoggerNotifications logger;

	void Awake() {
		if (logger == null) {
			logger = new LoggerNotifications();
			Application.logMessageReceived += (message, stackTrace, type) => logger.AddLog(type.ToString(), message, stackTrace);
		}
	}

	public void sendErrorLog() {
		SendMail.EmailUs(LEManager.Get("popup.message.report"), emailAddress, topic, MailTemplates.errorLogMessage(logger.GetLastLogs()));
	}
}
