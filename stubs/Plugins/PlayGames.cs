// Sign-in stand-in for Google Play Games behind Social: Activate makes it the active platform,
// Authenticate signs the player in, and achievements keep the highest progress reported for each
// id in the data folder (Achievements.json). No Google service is reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        bool signedIn;

        public static void Activate()
        {
            Social.Active = Instance;
            Console.WriteLine("achievements: Play Games activated");
        }

        public ILocalUser localUser => this;

        /// <summary>
        /// Sign-in succeeds at once every time and stays on for the run, whereas the real Play
        /// Games sign-in can fail or wait for the player.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            if (!signedIn) Console.WriteLine("achievements: player signed in");
            signedIn = true;
            callback(true);
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "Achievements.json");

        static Dictionary<string, double> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(FilePath))
            : new Dictionary<string, double>();

        /// <summary>
        /// Progress goes to a local file rather than to the player's Google account.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!signedIn) { callback(false); return; }
            var all = Load();
            all[achievementID] = Math.Max(progress, all.TryGetValue(achievementID, out double old) ? old : 0);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            Console.WriteLine("achievements: " + achievementID + " progress " + progress);
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(Load().Select(a => (IAchievement)new Achievement(a.Key, a.Value)).ToArray());

        public void ShowAchievementsUI()
        {
            Console.WriteLine("achievements: shown");
            foreach (var a in Load()) Console.WriteLine("achievements:   " + a.Key + " " + a.Value);
        }

        class Achievement : IAchievement
        {
            public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
            public string id { get; }
            public double percentCompleted { get; }
        }
    }
}
