// Stands in for the AppsFlyer attribution SDK: it sends nothing and records the events it is given.
using System.Collections.Generic;

public static class AppsFlyer
{
	/// <summary>The events tracked so far: name and parameters, oldest first.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues ?? new Dictionary<string, string>())));
	}
}
