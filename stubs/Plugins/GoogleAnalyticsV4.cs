// Stand-in for the Google Analytics v4 plug-in's GoogleAnalyticsV4 component. Does no network: it keeps what
// it was told, one line per call, in the public list Logged.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	// "StartSession", "StopSession", "LogScreen <screen>", "LogEvent <category>|<action>|<label>|<value>".
	public List<string> Logged = new List<string>();

	public void StartSession()
	{
		Logged.Add("StartSession");
	}

	public void StopSession()
	{
		Logged.Add("StopSession");
	}

	public void LogScreen(string title)
	{
		Logged.Add("LogScreen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Logged.Add("LogEvent " + eventCategory + "|" + eventAction + "|" + eventLabel + "|" + value);
	}
}
