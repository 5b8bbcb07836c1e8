// Stands in for the Google Play Games plug-in: sign-in succeeds with a local player; scores,
// achievement progress and event counts are kept in memory and printed by the UIs; quests come
// from Plugins/quests.txt (one "name|event id|goal|reward data" a line) and the quest UI reads the
// player's choice ("accept N", "claim N", or a blank line to close) from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadNetworkOnly }

    public enum ResponseStatus { Success, NotAuthorized }

    public class EventsClient {
        readonly PlayGamesPlatform platform;
        readonly Dictionary<string, ulong> counts = new Dictionary<string, ulong>();

        internal EventsClient(PlayGamesPlatform platform) {
            this.platform = platform;
        }

        internal ulong Count(string eventId) {
            ulong count;
            counts.TryGetValue(eventId, out count);
            return count;
        }

        public void IncrementEvent(string eventId, uint stepsToIncrement) {
            if (!platform.IsAuthenticated()) return;
            counts[eventId] = Count(eventId) + stepsToIncrement;
            PlayGamesPlatform.Log("event " + eventId + " +" + stepsToIncrement + " = " + counts[eventId]);
            platform.Quests.CheckProgress();
        }
    }
}

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestFetchFlags { Open, Accepted, CompletedNotClaimed, All }

    public enum QuestUiResult { UserRequestsQuestAccepting, UserRequestsMilestoneClaiming, UserCanceled }

    public enum QuestAcceptStatus { Success, NotAuthorized, InvalidQuest }

    public enum QuestClaimMilestoneStatus { Success, NotAuthorized, InvalidMilestone }

    public interface IQuest {
        string Name { get; }
    }

    public interface IQuestMilestone {
        byte[] CompletionRewardData { get; }
    }

    enum QuestState { Open, Accepted, CompletedNotClaimed, Claimed }

    class Quest : IQuest {
        public string Name { get; private set; }
        internal readonly string eventId;
        internal readonly ulong goal;
        internal readonly Milestone milestone;
        internal QuestState state = QuestState.Open;
        internal ulong startCount;   // the event count when the quest was accepted

        internal Quest(string name, string eventId, ulong goal, string reward) {
            Name = name;
            this.eventId = eventId;
            this.goal = goal;
            milestone = new Milestone(this, reward);
        }
    }

    class Milestone : IQuestMilestone {
        internal readonly Quest quest;
        readonly string reward;

        internal Milestone(Quest quest, string reward) {
            this.quest = quest;
            this.reward = reward;
        }

        public byte[] CompletionRewardData { get { return Encoding.Default.GetBytes(reward); } }
    }

    public class QuestsClient {
        readonly PlayGamesPlatform platform;
        List<Quest> quests;

        internal QuestsClient(PlayGamesPlatform platform) {
            this.platform = platform;
        }

        List<Quest> All() {
            if (quests == null) quests = Load();
            return quests;
        }

        static List<Quest> Load() {
            List<Quest> result = new List<Quest>();
            string path = Path.Combine(AppContext.BaseDirectory, "Plugins", "quests.txt");
            if (!File.Exists(path)) {
                Debug.Log("Play Games: no quests at " + path);
                return result;
            }
            foreach (string line in File.ReadAllLines(path)) {
                if (line.Trim() == string.Empty) continue;
                string[] parts = line.Split('|');
                ulong goal;
                if (parts.Length < 4 || !ulong.TryParse(parts[2].Trim(), out goal)) {
                    Debug.Log("Play Games: skipped quest line: " + line);
                    continue;
                }
                result.Add(new Quest(parts[0].Trim(), parts[1].Trim(), goal, parts[3].Trim()));
            }
            return result;
        }

        ulong Progress(Quest q) {
            if (q.state == QuestState.Open) return 0;
            if (q.state != QuestState.Accepted) return q.goal;
            ulong done = platform.Events.Count(q.eventId) - q.startCount;
            return Math.Min(done, q.goal);
        }

        // An accepted quest is completed once its event has counted up to the goal since acceptance.
        internal void CheckProgress() {
            foreach (Quest q in All()) {
                if (q.state == QuestState.Accepted && platform.Events.Count(q.eventId) - q.startCount >= q.goal) {
                    q.state = QuestState.CompletedNotClaimed;
                    PlayGamesPlatform.Log("quest completed: " + q.Name);
                }
            }
        }

        static bool Matches(Quest q, QuestFetchFlags flags) {
            switch (flags) {
                case QuestFetchFlags.Open: return q.state == QuestState.Open;
                case QuestFetchFlags.Accepted: return q.state == QuestState.Accepted;
                case QuestFetchFlags.CompletedNotClaimed: return q.state == QuestState.CompletedNotClaimed;
                case QuestFetchFlags.All: return true;
            }
            return false;
        }

        public void FetchMatchingState(DataSource source, QuestFetchFlags flags, Action<ResponseStatus, List<IQuest>> callback) {
            List<IQuest> result = new List<IQuest>();
            if (!platform.IsAuthenticated()) {
                callback(ResponseStatus.NotAuthorized, result);
                return;
            }
            foreach (Quest q in All()) {
                if (Matches(q, flags)) result.Add(q);
            }
            callback(ResponseStatus.Success, result);
        }

        public void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback) {
            if (!platform.IsAuthenticated()) {
                Debug.Log("Play Games: sign in to see quests");
                callback(QuestUiResult.UserCanceled, null, null);
                return;
            }
            List<Quest> list = All();
            StringBuilder text = new StringBuilder("QUESTS\n");
            for (int i = 0; i < list.Count; i++) {
                Quest q = list[i];
                text.Append((i + 1) + ". " + q.Name + " - " + q.state + " - " + Progress(q) + "/" + q.goal + "\n");
            }
            if (list.Count == 0) text.Append("(no quests)\n");
            text.Append("Type accept N, claim N, or a blank line to close:");
            Debug.Log(text.ToString());

            // Blocks on the next line of standard input, which Program's command loop then never
            // sees. The real quest UI is a screen the player taps.
            string line = Console.In.ReadLine();
            string[] words = (line ?? string.Empty).Trim().Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            int n;
            if (words.Length == 2 && int.TryParse(words[1], out n) && n >= 1 && n <= list.Count) {
                Quest q = list[n - 1];
                if (words[0] == "accept" && q.state == QuestState.Open) {
                    callback(QuestUiResult.UserRequestsQuestAccepting, q, null);
                    return;
                }
                if (words[0] == "claim" && q.state == QuestState.CompletedNotClaimed) {
                    callback(QuestUiResult.UserRequestsMilestoneClaiming, q, q.milestone);
                    return;
                }
            }
            if (words.Length > 0) Debug.Log("Play Games: cannot do \"" + line.Trim() + "\"; quests closed");
            callback(QuestUiResult.UserCanceled, null, null);
        }

        public void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback) {
            if (!platform.IsAuthenticated()) {
                callback(QuestAcceptStatus.NotAuthorized, quest);
                return;
            }
            Quest q = quest as Quest;
            if (q == null || !All().Contains(q) || q.state != QuestState.Open) {
                callback(QuestAcceptStatus.InvalidQuest, quest);
                return;
            }
            q.state = QuestState.Accepted;
            q.startCount = platform.Events.Count(q.eventId);
            Debug.Log("Play Games: quest accepted: " + q.Name);
            CheckProgress();
            callback(QuestAcceptStatus.Success, q);
        }

        public void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback) {
            Milestone m = milestone as Milestone;
            IQuest owner = m == null ? null : m.quest;
            if (!platform.IsAuthenticated()) {
                callback(QuestClaimMilestoneStatus.NotAuthorized, owner, milestone);
                return;
            }
            if (m == null || m.quest.state != QuestState.CompletedNotClaimed) {
                callback(QuestClaimMilestoneStatus.InvalidMilestone, owner, milestone);
                return;
            }
            m.quest.state = QuestState.Claimed;
            Debug.Log("Play Games: quest claimed: " + m.quest.Name);
            callback(QuestClaimMilestoneStatus.Success, m.quest, m);
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled = false;

        readonly LocalPlayer player = new LocalPlayer();
        readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly EventsClient events;
        readonly QuestsClient quests;

        PlayGamesPlatform() {
            events = new EventsClient(this);
            quests = new QuestsClient(this);
        }

        public static PlayGamesPlatform Instance { get { return instance; } }

        public static void Activate() {
            Social.Active = Instance;
        }

        internal static void Log(string message) {
            if (DebugLogEnabled) Debug.Log("Play Games: " + message);
        }

        public ILocalUser localUser { get { return player; } }
        public EventsClient Events { get { return events; } }
        public QuestsClient Quests { get { return quests; } }

        public bool IsAuthenticated() {
            return player.authenticated;
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            if (!IsAuthenticated()) {
                if (callback != null) callback(false);
                return;
            }
            Score kept;
            // Only a higher score replaces the kept one, whatever the board's sort order.
            if (!scores.TryGetValue(board, out kept) || score > kept.value) {
                scores[board] = new Score(LocalPlayer.id, score, DateTime.Now);
            }
            Log("score " + score + " reported to " + board);
            if (callback != null) callback(true);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback) {
            if (!IsAuthenticated()) {
                if (callback != null) callback(false);
                return;
            }
            double kept;
            if (!progress.TryGetValue(achievementID, out kept) || value > kept) {
                progress[achievementID] = value;
            }
            Log("progress " + value + " reported to " + achievementID);
            if (callback != null) callback(true);
        }

        /// <summary>
        /// Gives at most this player's one kept score, unlike the real call, which loads a page of
        /// the board's scores from the server.
        /// </summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
            Score kept;
            if (IsAuthenticated() && scores.TryGetValue(leaderboardID, out kept)) {
                callback(new IScore[]{kept});
            }
            else {
                callback(new IScore[0]);
            }
        }

        /// <summary>
        /// Prints the kept scores to the log instead of opening the native leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() {
            StringBuilder text = new StringBuilder("LEADERBOARDS\n");
            foreach (KeyValuePair<string, Score> pair in scores) {
                text.Append(pair.Key + ": " + pair.Value.formattedValue + " (" + pair.Value.userID + ", " + pair.Value.date + ")\n");
            }
            if (scores.Count == 0) text.Append("(no scores)\n");
            Debug.Log(text.ToString().TrimEnd('\n'));
        }

        public void ShowLeaderboardUI(string leaderboardID) {
            StringBuilder text = new StringBuilder("LEADERBOARD " + leaderboardID + "\n");
            Score kept;
            if (scores.TryGetValue(leaderboardID, out kept)) {
                text.Append(kept.userID + ": " + kept.formattedValue + " (" + kept.date + ")");
            }
            else {
                text.Append("(no scores)");
            }
            Debug.Log(text.ToString());
        }

        /// <summary>
        /// Prints to the log instead of opening the native achievements screen, and marks 100 or
        /// more as unlocked.
        /// </summary>
        public void ShowAchievementsUI() {
            StringBuilder text = new StringBuilder("ACHIEVEMENTS\n");
            foreach (KeyValuePair<string, double> pair in progress) {
                text.Append(pair.Key + ": " + pair.Value + "%" + (pair.Value >= 100 ? " (unlocked)" : string.Empty) + "\n");
            }
            if (progress.Count == 0) text.Append("(no progress)\n");
            Debug.Log(text.ToString().TrimEnd('\n'));
        }

        class LocalPlayer : ILocalUser {
            internal const string id = "LocalPlayer";
            internal bool authenticated = false;

            /// <summary>
            /// Sign-in always succeeds at once with no account chosen. The real plug-in can fail or
            /// be cancelled, and its callback then gets false.
            /// </summary>
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                Debug.Log("Play Games: signed in as " + id);
                if (callback != null) callback(true);
            }
        }

        class Score : IScore {
            internal readonly long value;

            internal Score(string userID, long value, DateTime date) {
                this.userID = userID;
                this.value = value;
                this.date = date;
            }

            public string userID { get; private set; }
            public string formattedValue { get { return value.ToString(); } }
            public DateTime date { get; private set; }
        }
    }
}
