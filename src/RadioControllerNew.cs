using System;
using Call911.General;

/// <summary>
/// Plays the units' radio voices.
/// </summary>
public class RadioControllerNew : Singleton<RadioControllerNew>
{
	/// <summary>
	/// Plays a clip of the line clipPrefix ("rvoice_&lt;textid&gt;_") in the squad's voice ("voice1".."voice3").
	/// </summary>
	public void playSound(string clipPrefix, string voiceId)
	{
		// The clips and their naming are a later job, still to be worked out.
		throw new NotImplementedException();
	}
}
