// Stand-in for Google Play Games: Social's sign-in platform, keeps reports.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames;

public class PlayGamesPlatform : ISocialPlatform
{
    static PlayGamesPlatform _instance;
    readonly LocalUser _user = new();
    public readonly List<(string Id, double Progress)> ReportedProgress = new();
    public readonly List<(string Board, long Score)> ReportedScores = new();

    static PlayGamesPlatform()
    {
        Engine.Resetting += () => _instance = null;
    }

    public static PlayGamesPlatform Instance => _instance ??= new();
    public ILocalUser localUser => _user;
    public int LeaderboardUIShown { get; private set; }
    public int AchievementsUIShown { get; private set; }

    /// <summary>
    /// The configuration is ignored here.
    /// </summary>
    public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => _instance = new();

    public static PlayGamesPlatform Activate()
    {
        Social.Active = Instance;
        return Instance;
    }

    public void ReportProgress(string id, double progress, Action<bool> callback) => Report(callback, () => ReportedProgress.Add((id, progress)));
    public void ReportScore(long score, string board, Action<bool> callback) => Report(callback, () => ReportedScores.Add((board, score)));
    public void ShowAchievementsUI() => AchievementsUIShown++;
    public void ShowLeaderboardUI() => LeaderboardUIShown++;

    void Report(Action<bool> callback, Action keep)
    {
        if (_user.authenticated)
        {
            keep();
        }
        callback?.Invoke(_user.authenticated);
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Sign-in here always succeeds at once, whereas real Google Play Games sign-in can fail or
        /// be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }
}
