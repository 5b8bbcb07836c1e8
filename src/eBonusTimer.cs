/*
 * Counts down a chest timer whose lengths come from a list of minute intervals, keeping the start
 * time and current interval index in PlayerPrefs so the countdown survives restarts. Initialize
 * must run first, because it is the only place that sets the interval list. MinutesToGo measures
 * elapsed time against the current interval, and Collected restarts the clock and steps to the
 * next interval.
 */
using System;     // DateTime, TimeSpan, DayOfWeek
using UnityEngine;

public static class eBonusTimer {
	private static DateTime startDate;
	private static int[] intervals;
	private static int intervalID = 0;
	
	
	///////////////// INITIALIZE
	
	public static void Initialize(int[] timerIntervalsInMinutes) {
		intervals = timerIntervalsInMinutes;
		
		// get value from storage
		string tmp = PlayerPrefs.GetString("eBonusTimer_startDate", string.Empty);
		
		// does not exist, first time using (or someone reset app) - create and save
		if (tmp==string.Empty) {
			startDate = DateTime.Now;
			PlayerPrefs.SetString("eBonusTimer_startDate", startDate.ToString("yyyyMMddHHmmss"));
		} else {
			// convert
			startDate = DateTime.ParseExact(tmp, "yyyyMMddHHmmss", null);
		}
		intervalID = PlayerPrefs.GetInt("eBonusTimer_intervalID", 0);
		AddNotification(false, "Your free treasure chest is ready to open!");
	}
	
	///////////////// MINUTES REMAINING ON CHEST TIMER
	
	public static string MinutesToGo() {
		DateTime currentDateTime = DateTime.Now;
		// The cast drops the fraction, so 59.9 elapsed minutes count as 59.
		int minutes = (int) currentDateTime.Subtract(startDate).TotalMinutes;
		// A negative elapsed time calls Collected, which restarts the clock and also advances the
		// interval index.
		if (minutes<0) {  // clock was turned back
			Debug.Log("Check Clock: "+minutes);
			Collected();
			minutes = 0;
		}
		
		// With intervals {60, 240}, index 1 and 75 elapsed minutes, this gives 165, which is shown
		// as "2:45".
		minutes = intervals[intervalID] - minutes;
		if (minutes<=0) return "0:00";
		
		int hours = Mathf.FloorToInt(minutes / 60F);
		int minutesLeft = minutes - hours * 60;
		return string.Format("{0:0}:{1:00}", hours, minutesLeft);
	}
	
	/////////////////////////////////////////////
	/////////////////// LOCAL NOTIFICATIONS
	
	public static void AddNotification(bool pauseState, string message = "Your free treasure chest is ready to open!") {
	}
	
	///////////////// COLLECT CHEST
	
	public static void Collected() {
		startDate = DateTime.Now;
		PlayerPrefs.SetString("eBonusTimer_startDate", startDate.ToString("yyyyMMddHHmmss"));
		// Once the last interval is reached, the index stays on it for every later chest.
		intervalID = Mathf.Clamp(intervalID+1, 0, intervals.Length-1);
		PlayerPrefs.SetInt("eBonusTimer_intervalID", intervalID);
	}
}
