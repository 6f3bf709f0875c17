// Stands in for the F.O.X ad measurement SDK's plug-in: it sends nothing and records the events
// and parameters it is given.
using System.Collections.Generic;

public static class FoxPlugin
{
	/// <summary>The events sent so far, each as its name and the values it carried.</summary>
	public static readonly List<KeyValuePair<string, object[]>> SentEvents = new List<KeyValuePair<string, object[]>>();

	/// <summary>Parameters added for the next event.</summary>
	public static readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

	public static void addParameter(string name, string value)
	{
		Parameters[name] = value;
	}

	public static void sendEvent(string eventName, string action, string buid, int value)
	{
		Record(eventName, action, buid, value);
	}

	public static void sendEventPurchase(string eventName, string action, string buid, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
		Record(eventName, action, buid, orderId, sku, itemName, price, quantity, currency);
	}

	private static void Record(string eventName, params object[] values)
	{
		var all = new List<object>(values);
		if (Parameters.Count > 0)
		{
			all.Add(new Dictionary<string, string>(Parameters));
			Parameters.Clear();
		}
		SentEvents.Add(new KeyValuePair<string, object[]>(eventName, all.ToArray()));
	}
}
