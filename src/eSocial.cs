/*
 * Wraps Unity's Social API over Google Play Games for sign-in, leaderboards and achievements.
 * Initialize must run first: it activates the Play Games platform and starts sign-in, whose
 * callback records the result and refreshes quests through eQuests. Each UI method starts sign-in
 * instead when the player is signed out, and the reporting methods return silently. LoggedIn asks
 * the platform on each call rather than trusting the cached flag.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public static class eSocial {
    public static bool test = false;
    static string leaderboardID = string.Empty; // ID to post
    public static int topScore = 0;

    static bool debug = false;
    static bool loggedIn = false;

    static string platform;
    static string game;
    static string version;

    public static void Initialize(string theGame = "diverdash", string theVersion = "1.0") {
        game = theGame;
        version = theVersion;
        // Makes Play Games the active Social platform so that the Social calls below reach it;
        // this must come before Login.
        PlayGamesPlatform.Activate();

        if (debug) PlayGamesPlatform.DebugLogEnabled = true;
        Login();
    }

    public static void Login() {
        // Asynchronous; the outcome arrives in SocialProcessAuthentication.
        Social.localUser.Authenticate(SocialProcessAuthentication);
    }

    public static void SocialProcessAuthentication(bool success) {
        if (success) {
            if (debug) Debug.Log("ESOCIAL: Authenticated!");
            loggedIn = true;
            // The quest counters refresh on every successful sign-in.
            eQuests.UpdateQuests();
        }
        else {
            if (debug) Debug.Log("ESOCIAL: Failed to authenticate");
            loggedIn = false;
        }
    }

    public static void GetScores(string scoreBoardID) {
        // Only builds and logs a listing when debug is on; nothing is returned or stored.
        Social.LoadScores(scoreBoardID, delegate(IScore[] scores)
        {
            if (scores.Length > 0)
            {
                if (debug) Debug.Log("ESOCIAL: Got " + scores.Length + " scores");
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                {
                    // One tab-indented line per score: user ID, formatted value and date.
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                }
                if (debug) Debug.Log(myScores);
            }
            else if (debug) Debug.Log("ESOCIAL: No scores loaded");
        });
    }

    public static void ShowUI() {
        if (!LoggedIn()) {
            Login();
            return;
        }
        Social.ShowLeaderboardUI();
    }

    public static void ShowUI(string leaderboardID) {
        if (!LoggedIn()) {
            Login();
            return;
        }
        // Goes through PlayGamesPlatform because Social.ShowLeaderboardUI takes no leaderboard ID.
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
    }

    public static void ShowAchievementsUI() {
        if (!LoggedIn()) {
            Login();
            return;
        }
        Social.ShowAchievementsUI();
    }

    public static bool LoggedIn() {
        // Refreshes the cached flag from the platform on every call, so a sign-out elsewhere is
        // seen.
        loggedIn = PlayGamesPlatform.Instance.IsAuthenticated();
        return loggedIn;
    }

    public static void ReportScore(float score, string scoreBoardID)
    {
        if (!LoggedIn()) return;
        // Leaderboards take whole numbers and the score is rounded up; 12.1 becomes 13.
        Social.ReportScore(Mathf.CeilToInt(score), scoreBoardID, SocialProcessScore);
        if (debug) Debug.Log("ESOCIAL: ReportScore: " + score);
    }

    /// <summary>
    /// Shared callback for score and progress reports; it only logs when debug is on.
    /// </summary>
    static void SocialProcessScore(bool result) {
        if (!LoggedIn()) return;
        if (debug) Debug.Log("ESOCIAL: Process result: " + result);
    }

    public static void ReportProgress(string achievementID, float value) {
        if (!LoggedIn()) return;
        if (debug) Debug.Log("ESOCIAL: Save Achievement " + achievementID + "=" + value);
        // The float widens to the double that Social.ReportProgress takes.
        Social.ReportProgress(achievementID, value, SocialProcessScore);
    }
}

/// <summary>
/// Constant ID strings for achievements, events, leaderboards and quests, grouped by kind prefix.
/// </summary>
public static class GPGSIds {
    public const string achievement_bonus_master = "YOUR_ACHIEVEMENT_BONUS_MASTER_ID";
    public const string achievement_gamer = "YOUR_ACHIEVEMENT_GAMER_ID";
    public const string achievement_nice_score = "YOUR_ACHIEVEMENT_NICE_SCORE_ID";
    public const string quest_love_is_in_the_air = "YOUR_QUEST_LOVE_IS_IN_THE_AIR_ID";
    public const string achievement_seeing_dots = "YOUR_ACHIEVEMENT_SEEING_DOTS_ID";
    public const string event_games_played = "YOUR_EVENT_GAMES_PLAYED_ID";
    public const string quest_cupcake_craze = "YOUR_QUEST_CUPCAKE_CRAZE_ID";
    public const string event_stars_earned = "YOUR_EVENT_STARS_EARNED_ID";
    public const string achievement_what_a_star = "YOUR_ACHIEVEMENT_WHAT_A_STAR_ID";
    public const string event_seconds_played = "YOUR_EVENT_SECONDS_PLAYED_ID";
    public const string leaderboard_hard_mode = "YOUR_LEADERBOARD_HARD_MODE_ID";
    public const string achievement_big_gamer = "YOUR_ACHIEVEMENT_BIG_GAMER_ID";
    public const string leaderboard_classic_mode = "YOUR_LEADERBOARD_CLASSIC_MODE_ID";
    public const string achievement_mega_gamer = "YOUR_ACHIEVEMENT_MEGA_GAMER_ID";
    public const string leaderboard_easy_mode = "YOUR_LEADERBOARD_EASY_MODE_ID";
    public const string quest_winter_wonderland = "YOUR_QUEST_WINTER_WONDERLAND_ID";
    public const string achievement_star_struck = "YOUR_ACHIEVEMENT_STAR_STRUCK_ID";
    public const string event_joined_dots = "YOUR_EVENT_JOINED_DOTS_ID";
    public const string leaderboard_bonus_round = "YOUR_LEADERBOARD_BONUS_ROUND_ID";
    public const string achievement_really_dotty = "YOUR_ACHIEVEMENT_REALLY_DOTTY_ID";
    public const string achievement_awesome_score = "YOUR_ACHIEVEMENT_AWESOME_SCORE_ID";
    public const string achievement_great_score = "YOUR_ACHIEVEMENT_GREAT_SCORE_ID";
    public const string quest_turkey_time = "YOUR_QUEST_TURKEY_TIME_ID";
}
