/*
 * Keeps store links and the current version, and remembers in PlayerPrefs which version was rated.
 * IsRated compares the two versions. Show opens the Google link and marks the current version as
 * rated, so IsRated turns true until the version string changes.
 */
using System;     // DateTime, TimeSpan, DayOfWeek
using UnityEngine;
using System.Collections.Generic;   // Dictionary

public static class eRating {
	
	private static string urlApple;
	private static string urlGoogle;
	private static string urlAmazon;
	private static string versionCheck;
	private static string versionRated;
	
	public static void Initialize(string version, string appleURL, string googleURL, string amazonURL = "http://games.example/amazon/jtd") {
		versionRated = PlayerPrefs.GetString("eRating_versionRated", string.Empty);
		versionCheck = version;
		urlApple = appleURL;
		urlGoogle = googleURL;
		urlAmazon = amazonURL;
	}
	
	public static bool IsRated() {
		if (versionRated==versionCheck) return true;
		else return false;
	}
	
	public static void VersionDone() {
		versionRated = versionCheck;
		PlayerPrefs.SetString("eRating_versionRated", versionRated);
	}
	
	public static void Show() {
		Application.OpenURL(urlGoogle);
		VersionDone();
	}
}
