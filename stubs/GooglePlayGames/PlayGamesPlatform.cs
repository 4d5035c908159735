// Stand-in for the Google Play Games plug-in: a plain games service on this machine. Activate makes it the active
// social platform; the local player signs in at once; reported scores and achievements are kept in memory and
// printed, and the achievements and leaderboard "UI" prints them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get { return user; } }

        // A leaderboard keeps the player's best score.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("PlayGames: score " + score + " reported to " + board);
            if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
            callback?.Invoke(user.signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames: achievement " + achievementID + " at " + progress + "%");
            if (!achievements.TryGetValue(achievementID, out double old) || progress > old) achievements[achievementID] = progress;
            callback?.Invoke(user.signedIn);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames: achievements (" + achievements.Count + ")");
            foreach (KeyValuePair<string, double> a in achievements) Debug.Log("  " + a.Key + (a.Value >= 100.0 ? " unlocked" : " at " + a.Value + "%"));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGames: leaderboards (" + scores.Count + ")");
            foreach (KeyValuePair<string, long> s in scores) Debug.Log("  " + s.Key + ": " + s.Value);
        }

        class LocalUser : ILocalUser
        {
            internal bool signedIn;

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                Debug.Log("PlayGames: local player signed in");
                callback?.Invoke(true);
            }
        }
    }
}
