using UnityEngine;
using System;

/// <summary>
/// Holds two bonuses: an hourly chest timed from its last redeem, and a daily chest gated by
/// calendar days, with a day counter.
/// </summary>
public static class eGift  {
	public static int  day = 1;
	
	private static bool debug = false;  // true schedules for 8:48 today, already past for most of the day
	private static DateTime dayStartDate;
	private static DateTime hourStartTime;
	private static int    startDay = 1;
	private static float  notifyHour = 8.8f;  // time to notify at, 24 hour format
	public static  bool dayReady = false;
	public static  int  hourTimer;
	
	
	///////////////// INITIALIZE
	
    public static void Initialize() {
		HourInit();
		DayInit();
		AddNotification(false);
	}
	
	private static void HourInit() {
		// get value from storage
		string tmp = PlayerPrefs.GetString("timeOfLastHourBonus", string.Empty);
		
		// does not exist, first time using (or someone reset app) - create and save
		if (tmp==string.Empty) {
			HourRestart();
		} else {
			// convert
			hourStartTime = DateTime.ParseExact(tmp, "yyyyMMddHHmmss", null);
		}
	}
	
	private static void DayInit() {
		// get day start from storage
		string tmp = PlayerPrefs.GetString("dayStartDate", string.Empty);
		
		// does not exist, first time using (or someone reset app) - create default
		if (tmp==string.Empty) {
			// Setting the start one day back makes DayCheck see days==1, so the daily chest is
			// ready on first run.
			dayStartDate = DateTime.Today.AddDays(-1);  // can open bonus right away
		} else {
			// convert
			dayStartDate = DateTime.ParseExact(tmp, "yyyyMMddHHmmss", null);
		}
		DayCheck();
	}
	///////////////// SECONDS REMAINING ON CHEST TIMERS
	
	public static int BonusesReady() {
		// 0 CHECK
		int result = 0;
		// This relies on ConvertTime returning exactly "00:00" at zero; changing that format
		// breaks the count.
		if (SecondsUntilHourBonusReady()=="00:00") result=1;
		
		// 1 CHECK
		int result1 = DayCheck();

		return result + result1;
	}
	
	public static string SecondsUntilHourBonusReady() {
		
		DateTime currentDateTime = DateTime.Now;
		TimeSpan ts = currentDateTime.Subtract(hourStartTime);
		
		// Example: 1000 seconds since the last redeem leaves 2600, shown as "43:20".
		hourTimer  = 3600 - (int) ts.TotalSeconds;
		if (hourTimer<=0) hourTimer=0;
		
		return ConvertTime(hourTimer);
	}
	
	private static int DayCheck() {
		day = PlayerPrefs.GetInt("day", startDay);
		
		DateTime currentDateTime = DateTime.Today;
		TimeSpan ts = currentDateTime.Subtract(dayStartDate);
		// dayStartDate is always stored as a midnight (Today), so this is a whole number of
		// calendar days.
		int days = (int) ts.TotalDays;
		dayReady = false;
		
		if (days==0) { // today, chest not available
			return 0;
		} else if (days==1) {  // yesterday, chest available (opts for broken clocks)
			dayReady = true;
			return 1;
		} else { // clock sync issue
			// A gap over one day, or a negative one, restarts the streak at startDay. The empty
			// string makes DayInit rebuild the start as yesterday, and its DayCheck then sees
			// days==1, so the chest is still offered.
			DayReset();
			DayInit();
		}
		return dayReady ? 1 : 0;
	}

	private static void DayReset() {
		PlayerPrefs.SetString("dayStartDate", string.Empty);
		day=startDay;
		PlayerPrefs.SetInt("day", day);
		dayReady=false;
	}
	
	private static void HourRestart() {
		PlayerPrefs.SetString("timeOfLastHourBonus", DateTime.Now.ToString("yyyyMMddHHmmss"));
		// Reading the stored string back keeps hourStartTime at whole seconds. HourInit calls
		// HourRestart only on an empty string, so this does not loop.
		HourInit();
	}
	
	///////////////// COLLECT CHEST	
	
	public static void RedeemBonus(string bonusType) {
		switch (bonusType) {
			case "hour":
				// hourTimer is only refreshed by SecondsUntilHourBonusReady, so redeem uses its
				// last computed value.
				if (hourTimer<=0)  HourRestart();
				break;
			
			case "day":
				day++;
				dayReady=false;
				dayStartDate=DateTime.Today;
				PlayerPrefs.SetString("dayStartDate", DateTime.Today.ToString("yyyyMMddHHmmss"));
				PlayerPrefs.SetInt("day", day);
				break;
		}
	}
	
	
	public static void EnableNotifications() {
	}
	
	/////////////////////////////////////////////
	/////////////////// PRIVATES
	
	private static string ConvertTime(int seconds) {
		if (seconds<=0) return "00:00";
		int minutes = Mathf.FloorToInt(seconds / 60F);
    	int secondsLeft = seconds - minutes * 60;
		string niceTime = string.Format("{0:00}:{1:00}", minutes, secondsLeft);
		return niceTime;
	}


	/////////////////////////////////////////////
	/////////////////// LOCAL NOTIFICATIONS
	
	public static void AddNotification(bool pauseState, string message = "Your free stars are ready to collect!", string title = "Whoo-hoo!") {
		if (debug) Debug.Log("Called AddNotification: "+pauseState);
		// Cancelling first keeps repeated calls from stacking duplicate notifications.
		NotificationManager.CancelAll();

		if (pauseState) {  // app is being put into background (home button pressed)
			
			// //set day-notification for next day
			DateTime d = DateTime.Today;
			if (debug) {
				d = d.AddHours(notifyHour);
				Debug.Log("Show notification at: "+d.Hour+":"+d.Minute);
			} else {
				// That is tomorrow at notifyHour, so 8.8 gives 8:48.
				d = d.AddHours(24+notifyHour);
			}
			
			DateTime cd = DateTime.Now;
			int diffSecondsDay = (int) d.Subtract(cd).TotalSeconds;
			// A second reminder is set one week after the first.
			int diffSecondsWeek = diffSecondsDay + (7*24*60*60);   // add notification while app is closed
			if (diffSecondsDay > 0) {
				NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(diffSecondsDay), title,
					message, new Color(1, 0.3f, 0.15f), NotificationIcon.Star);
				NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(diffSecondsWeek), title,
					message, new Color(1, 0.3f, 0.15f), NotificationIcon.Star);
			}
			if (debug) Debug.Log("AddNotification in "+diffSecondsDay+" seconds");
		
		} else { // app is coming out of the background (closing clock or re-entering app)
		
		}
	}
	
}
