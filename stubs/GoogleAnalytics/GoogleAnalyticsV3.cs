// Stand-in for the Google Analytics plugin: each session start and stop, screen and event is
// added as a hit to a list that the host can read. Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static readonly List<string> hits = new List<string>();

	public void StartSession() => hits.Add("session start");
	public void StopSession() => hits.Add("session stop");
	public void LogScreen(string title) => hits.Add("screen " + title);
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) => hits.Add("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
}
