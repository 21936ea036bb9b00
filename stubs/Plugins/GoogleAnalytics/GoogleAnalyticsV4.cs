// Stand-in for GoogleAnalyticsV4 (Google Analytics v4 plug-in for Unity): the tracker component.
// It sends nothing; the events and screens it is given are kept in its public lists.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>Events logged, in order.</summary>
	public List<EventHitBuilder> events = new List<EventHitBuilder>();

	/// <summary>Screen names logged, in order.</summary>
	public List<string> screens = new List<string>();

	public void LogEvent(EventHitBuilder builder)
	{
		events.Add(builder);
	}

	public void LogScreen(string title)
	{
		screens.Add(title);
	}
}
