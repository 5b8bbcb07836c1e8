/*
 * Keeps named integer counters in a string dictionary, saved to PlayerPrefs as "key:value" lines.
 * Initialize must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class eTracker  {
	private static Dictionary<string, string> trackerDict;
	
    public static void Initialize() {
		// get
		string trackerData = PlayerPrefs.GetString("eTrackerData", string.Empty);
		
		// split into lines
		trackerDict = new Dictionary<string, string>();
		foreach(string stringPairs in trackerData.Split('\n')) {
			//split into key-value pairs
			string[] pairs = stringPairs.Split(':');
			// Lines without exactly one colon are skipped, including the empty line after the
			// trailing newline, so keys containing ':' are lost.
			if (pairs.Length==2) {
				trackerDict[pairs[0]] = pairs[1];       // key = value
			}
		}
	}
	
	public static void IncrInt(string key, int value, bool saveImmediate = false) {
		int result = 0;
		if (trackerDict.ContainsKey(key)) result = int.Parse(trackerDict[key]);
		result = result+value;
		trackerDict[key] = string.Empty + result;
		if (saveImmediate) Save();
	}
	
	public static void SetInt(string key, int value, bool saveImmediate = false) {
		trackerDict[key] = string.Empty + value;
		if (saveImmediate) Save();
	}
	
	public static int GetInt(string key, int defaultValue = 0) {
		int result = defaultValue;
		if (trackerDict.ContainsKey(key)) result = int.Parse(trackerDict[key]);
		return result;
	}
	
	/// <summary>
	/// Writes only when a caller passes saveImmediate. For example, {"wins":"3"} saves "wins:3\n".
	/// </summary>
	private static void Save() {
		string trackerData = string.Empty;
		foreach(KeyValuePair<string,string> kvp in trackerDict)  trackerData = trackerData + kvp.Key + ":" + kvp.Value + "\n";
		PlayerPrefs.SetString("eTrackerData", trackerData);
	}
}
