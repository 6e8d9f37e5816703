// Plain stand-ins of services that can't run here: Unity's Social API with Google Play Games
// (a sign-in stand-in: signs a local player in, keeps what is reported, shows no UI) and Google
// Mobile Ads (an ad stand-in: an interstitial loads at once and closes as soon as it is shown).
// The namespace that the scripts only name in a using line holds nothing but a marker, as a namespace
// needs a type to reach another assembly. Not the makers' code.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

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
    /// <summary>Sign-in stand-in: what is reported is kept and answered true; the UI asked for is kept.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                signIns++;
                callback?.Invoke(true);
            }
        }

        static LocalUser user = new LocalUser();
        public static int signIns { get; private set; }
        public static readonly List<(string id, double progress)> progress = new List<(string, double)>();
        public static readonly List<(long score, string board)> scores = new List<(long, string)>();
        /// <summary>The screens asked for: "achievements", "leaderboard" or "leaderboard:ID".</summary>
        public static readonly List<string> shown = new List<string>();

        public static ILocalUser localUser => user;

        public static void ReportProgress(string achievementID, double progressDone, Action<bool> callback)
        {
            progress.Add((achievementID, progressDone));
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add((score, board));
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI() { shown.Add("achievements"); }

        internal static void Reset()
        {
            user = new LocalUser();
            signIns = 0;
            progress.Clear();
            scores.Clear();
            shown.Clear();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => Instance;

        public void ShowLeaderboardUI() { UnityEngine.Social.shown.Add("leaderboard"); }
        public void ShowLeaderboardUI(string leaderboardId) { UnityEngine.Social.shown.Add("leaderboard:" + leaderboardId); }
    }
}

namespace GoogleMobileAds { internal static class NamespaceMarker { } }

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>Ad stand-in: LoadAd loads it; Show closes it at once.</summary>
    public class InterstitialAd
    {
        public static int shownCount { get; private set; }
        public static int requests { get; private set; }
        public readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; requests++; }
        public bool IsLoaded() => loaded;
        public void Destroy() { loaded = false; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal static void Reset() { shownCount = 0; requests = 0; }
    }
}
