// Stand-in for the VoxelBusters game services (no platform is reached): available, with a local
// user who signs in and out; reported scores and achievement progress are kept, and the
// leaderboard and achievements "UI" print them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins {
    public enum eLeaderboardTimeScope {
        TODAY,
        WEEK,
        ALL_TIME
    }

    public class LocalUser : ILocalUser {
        public bool IsAuthenticated { get; private set; }

        public bool authenticated {
            get { return IsAuthenticated; }
        }

        public void Authenticate(CompletionHandler onCompletion) {
            IsAuthenticated = true;
            Debug.Log("[Game services stand-in] signed in");
            onCompletion(true, null);
        }

        public void SignOut(CompletionHandler onCompletion) {
            IsAuthenticated = false;
            Debug.Log("[Game services stand-in] signed out");
            onCompletion(true, null);
        }
    }

    public class GameServices {
        readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable() {
            return true;
        }

        public void ReportScoreWithGlobalID(string leaderboardID, long score, CompletionHandler onCompletion) {
            if (!scores.ContainsKey(leaderboardID)) {
                scores[leaderboardID] = new List<long>();
            }
            scores[leaderboardID].Add(score);
            onCompletion(true, null);
        }

        /// <summary>
        /// Ignores timeScope and prints every score reported to this object, highest first and with
        /// duplicates kept; the real service opens its own leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUIWithGlobalID(string leaderboardID, eLeaderboardTimeScope timeScope, ErrorHandler onCompletion) {
            var board = scores.TryGetValue(leaderboardID, out List<long> reported) ? new List<long>(reported) : new List<long>();
            board.Sort((a, b) => b.CompareTo(a));
            Debug.Log("[Leaderboard " + leaderboardID + "] " + (board.Count == 0 ? "no scores" : string.Join(", ", board)));
            onCompletion(null);
        }

        public int GetNoOfStepsForCompletingAchievement(string achievementID) {
            return NPSettings.GameServices.Achievements.TryGetValue(achievementID, out int steps) ? steps : 0;
        }

        public void ReportProgressWithGlobalID(string achievementID, double percent, CompletionHandler onCompletion) {
            progress[achievementID] = percent;
            onCompletion(true, null);
        }

        public void ShowAchievementsUI(ErrorHandler onCompletion) {
            var lines = new List<string>();
            foreach (string id in NPSettings.GameServices.Achievements.Keys) {
                lines.Add(id + " " + (progress.TryGetValue(id, out double percent) ? percent : 0d) + "%");
            }
            Debug.Log("[Achievements] " + (lines.Count == 0 ? "none" : string.Join(", ", lines)));
            onCompletion(null);
        }
    }
}
