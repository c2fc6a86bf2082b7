// Stand-in of the Google Analytics service (GoogleAnalyticsV4, EventHitBuilder): it keeps the
// tracker's settings and prints each event hit with its custom dimensions, nothing in dry run.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal string label;
	internal readonly SortedDictionary<int, string> dimensions = new SortedDictionary<int, string>();

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
	public EventHitBuilder SetCustomDimension(int dimensionNumber, string value) { dimensions[dimensionNumber] = value; return this; }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string trackingCode;
	public string bundleIdentifier;
	public string bundleVersion;
	internal string userId;
	internal bool dryRun;

	public void SetDryRun(bool enabled) { dryRun = enabled; }

	public void SetUserIDOverride(string userID) { userId = userID; }

	public void LogEvent(EventHitBuilder builder)
	{
		// The real plugin sends hits to the service. This only prints them, and in dry run it
		// drops them.
		if (dryRun)
			return;
		Engine.Print("[analytics] " + builder.category + " / " + builder.action + " / " + builder.label
			+ string.Concat(builder.dimensions.Select(d => " cd" + d.Key + "=" + d.Value)));
	}
}
