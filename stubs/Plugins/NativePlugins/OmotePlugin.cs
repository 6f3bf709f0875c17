// Stands in for the push-notification and session-report plug-in the client calls OmotePlugin. It
// sends nothing: conversions, sessions and the region are recorded, and no push ever arrives.
using System;
using UnityEngine;

public class OmotePlugin : MonoBehaviour
{
	public class PushNotificationEventArgs : EventArgs
	{
		public string Message { get; private set; }
	}

	/// <summary>Raised when a push notification arrives while the game runs (none arrives here).</summary>
#pragma warning disable CS0067
	public event EventHandler<PushNotificationEventArgs> OnReceivedPushNotification;
#pragma warning restore CS0067

	/// <summary>The region code reports go out under.</summary>
	public string country = string.Empty;

	/// <summary>The udid of the last conversion sent, null before any.</summary>
	public string ConversionUdid { get; private set; }

	public int SessionCount { get; private set; }

	/// <summary>The region last applied with UpdateCountry.</summary>
	public string ReportedCountry { get; private set; }

	public void SendConversion(string udid)
	{
		ConversionUdid = udid;
	}

	public void SendSession()
	{
		SessionCount++;
	}

	public void UpdateCountry(string countryCode)
	{
		country = countryCode;
		ReportedCountry = countryCode;
	}
}
