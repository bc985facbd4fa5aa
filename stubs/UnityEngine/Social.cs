// Stand-in for the Unity engine's social API (UnityEngine, UnityEngine.SocialPlatforms). The default
// platform is local: the user signs in at once and achievement progress is kept in memory. A plug-in
// (e.g. a Play Games stand-in) may replace it through Social.Active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        bool m_authenticated;
        public bool authenticated => m_authenticated;
        public void Authenticate(Action<bool> callback) { m_authenticated = true; callback?.Invoke(true); }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
    }

    /// <summary>Signs in at once; keeps achievement progress in memory.</summary>
    public class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        public ILocalUser localUser => user;
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!achievements.TryGetValue(achievementID, out Achievement a)) achievements[achievementID] = a = new Achievement { id = achievementID };
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(achievements.Values.Cast<IAchievement>().ToArray());
        public void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active
        {
            // Defaults to the local platform on every host, whereas Unity picks the platform's own
            // service, such as Game Center on iOS.
            get { return active ??= new SocialPlatforms.Impl.Local(); }
            set { active = value; }
        }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        internal static void Reset() { active = null; }
    }
}
