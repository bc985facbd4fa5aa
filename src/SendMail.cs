/*
 * Opens the device mail client through a mailto link, either at once or after a confirmation
 * popup. The static fields hold the pending address, subject and body between the popup and
 * onSendMessageOK, and cancelling sends nothing.
 */
using UnityEngine;
using Call911.General;

public class SendMail
{
	static string message;
	static string topic;
	static string emailAddress;

	public SendMail(){	}

	public static void EmailUs(string popupMessage,string emailAddress, string topic, string message)
	{
		SendMail.emailAddress = emailAddress;
		SendMail.topic = topic;
		SendMail.message = message;
		PopUpManager.instance.displayPopUp( popupMessage, onSendMessageOK, onSendMessageCancle );
	}

	public static void EmailUs(string emailAddress, string topic, string message)
	{
		SendMail.emailAddress = emailAddress;
		SendMail.topic = topic;
		SendMail.message = message;
		send();
	}

	private static void onSendMessageOK()
	{
		send();
	}

	private static void onSendMessageCancle()
	{
	}

	private static void send()
	{
		string email = emailAddress;
		string subject = MyEscapeURL( topic );
		string body = MyEscapeURL( message );	
		Application.OpenURL("mailto:" + email + "?subject=" +  subject +  "&body="  + body );
	}

	private static string MyEscapeURL (string url)
	{
		// EscapeURL encodes spaces as '+', which a mailto link would not read as a space, so "Bug
		// report" becomes "Bug%20report".
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
