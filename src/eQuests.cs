/*
 * Tracks Google Play Games quests for the signed-in player and reports the results through static
 * fields and events. UpdateQuests clears the counters and starts three asynchronous fetches. Each
 * fetch callback adds to activeQuests; the Accepted list also sets current to the first word of
 * the first quest's name, and the CompletedNotClaimed list raises canCollect. ViewQuests opens the
 * quest UI and routes accept and claim requests to AcceptQuest and ClaimMilestone, whose success
 * callbacks fire onAccepted and onClaimed. Nothing waits for all three fetches, so the fields fill
 * in as each callback arrives.
 */
using UnityEngine;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine.SocialPlatforms;
using System.Text;

public static class eQuests {
    static bool debug = false;
    public delegate void QuestEventHandler(string data);
    /// <summary>
    /// Sum of the quest counts from the fetch callbacks; UpdateQuests resets it to zero.
    /// </summary>
    public static int activeQuests = 0;
    /// <summary>
    /// First word of the accepted quest's name, or empty when no quest is accepted.
    /// </summary>
    public static string current = string.Empty;
    public static bool canCollect = false;
    public static event QuestEventHandler onAccepted = null;    // when quest is accepted
    public static event QuestEventHandler onClaimed = null;    // when quest is claimed

    /// <summary>
    /// Does nothing while signed out; otherwise adds value to the Play Games event.
    /// </summary>
    public static void IncrementEvent(string eventID, uint value) {
        if (!eSocial.LoggedIn()) return;
        if (debug) Debug.Log("QUEST: IncrementEvent - " + value);
        if (!eSocial.LoggedIn()) return;
        PlayGamesPlatform.Instance.Events.IncrementEvent(eventID, value);
    }

    public static void UpdateQuests() {
        if (!eSocial.LoggedIn()) return;
        if (debug) Debug.Log("QUEST: Check for accepted quests");
        if (!eSocial.LoggedIn()) return;

        // check for accepted quests
        activeQuests = 0;
        canCollect = false;
        FetchQuestList(QuestFetchFlags.Open, "Open");
        FetchQuestList(QuestFetchFlags.Accepted, "Accepted");
        FetchQuestList(QuestFetchFlags.CompletedNotClaimed, "CompletedNotClaimed");
    }

    /// <summary>
    /// Splits on spaces, so "Cupcake Craze" gives "Cupcake", and a name with a leading space gives
    /// an empty string.
    /// </summary>
    static string GetFirstWord(string sentence) {
        string result = string.Empty;
        string[] words = sentence.Split(new char[]{' '});
        if (words.Length > 0) result = words[0];
        return result;
    }

    static void FetchQuestList(QuestFetchFlags flags, string textFlag) {
        PlayGamesPlatform.Instance.Quests.FetchMatchingState(DataSource.ReadNetworkOnly, flags, (status, quests) => {
            var text =
                @"QUEST: CHECK " + textFlag + "\n" +
                "Fetch Status: " + status + "\n" +
                "Quests: [" + string.Join(",", quests.Select(g => g.Name).ToArray()) + "]";

            // The count is added rather than assigned, so the total grows as each of the three
            // callbacks arrives.
            activeQuests += quests.Count;
            text += "\nCount: " + quests.Count + ":" + activeQuests;
            Debug.Log(text);

            // reset the current quest
            if (flags == QuestFetchFlags.Accepted) {
                // Only the first accepted quest is tracked.
                if (quests.Count > 0) current = GetFirstWord(quests[0].Name);
                else current = string.Empty;
                if (debug) Debug.Log("QUEST ACTIVE: " + current);
            }
            else if (flags == QuestFetchFlags.CompletedNotClaimed) {
                // Only set to true here; UpdateQuests and a successful claim clear it.
                if (quests.Count > 0) canCollect = true;
            }
            else if (flags == QuestFetchFlags.All) {
                if (debug) Debug.Log("QUEST RESET: " + current);
            }
        });
    }

    public static void ViewQuests() {
        if (!eSocial.LoggedIn()) {
            eSocial.Login();
            return;
        }
        // Signed out, this starts sign-in instead. After every UI outcome, including a plain
        // close, the quest lists are fetched again; after a claim, once the claim has answered.
        PlayGamesPlatform.Instance.Quests.ShowAllQuestsUI((result, quest, milestone) => {
            if (result == QuestUiResult.UserRequestsQuestAccepting) AcceptQuest(quest);
            if (result == QuestUiResult.UserRequestsMilestoneClaiming) ClaimMilestone(milestone);
            else UpdateQuests();
        });
    }

    static void AcceptQuest(IQuest toAccept) {
        PlayGamesPlatform.Instance.Quests.Accept(toAccept, (status, quest) => {
            switch (status) {
                case QuestAcceptStatus.Success:
                    if (debug) Debug.Log("QUEST ACCEPTED!!");
                    current = GetFirstWord(quest.Name);
                    // Raised only on Success; other accept statuses are ignored.
                    if (onAccepted != null) onAccepted(current);
                    break;
            }
        });
    }

    static void ClaimMilestone(IQuestMilestone toClaim) {
        PlayGamesPlatform.Instance.Quests.ClaimMilestone(toClaim, (status, quest, milestone) => {
            switch (status) {
                case QuestClaimMilestoneStatus.Success:
                    // The reward bytes are decoded with the platform default encoding and passed
                    // as text to onClaimed.
                    string data = Encoding.Default.GetString(milestone.CompletionRewardData);
                    if (debug) Debug.Log("QUEST MILESTONE SUCCESS: " + data);
                    activeQuests--;
                    canCollect = false;
                    if (onClaimed != null) onClaimed(data);
                    break;
            }
            // Runs whatever the claim status, so the lists are refreshed after failures too.
            UpdateQuests();
        });
    }
}
