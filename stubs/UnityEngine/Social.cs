// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the platform's sign-in and leaderboards, not
// available here): sign-in always refuses, so nothing is reported and no leaderboard is shown.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class RefusedUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { EngineLoop.Post(() => callback(false)); }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new RefusedUser();
        public static int leaderboardShows { get; private set; }
        public static void ReportScore(long score, string board, Action<bool> callback) { EngineLoop.Post(() => callback(false)); }
        public static void ShowLeaderboardUI() { leaderboardShows++; }
    }
}
