/*
 * Checks level progress in two ways. Some tests run full scripted launches whose stats file is
 * seeded through Launch.Device's second argument. Others call GameStats and SocialManager directly
 * after pointing Application.persistentDataPath at a seeded device and calling GameStats.init. The
 * direct tests share static state (current level, current percentage, active social platform), so
 * each sets what it reads before calling. The Recorder platform captures achievement reports in
 * the order they are sent, which makes that order part of what is checked.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>Level select, saved progress and achievements: jobs 7 to 10 and 23, and their rules.</summary>
public class ProgressTests
{
    /// <summary>
    /// Ten seconds clears the intro, and the 0.5 wait lets the panel fade finish before level
    /// select is read.
    /// </summary>
    const string ToLevelSelect = "wait 10;click PlayButton;wait 0.5;";
    /// <summary>
    /// Leaving and reopening level select means a handler registered twice would show up as a
    /// repeated analytics event, which the Assert.Single checks below reject.
    /// </summary>
    const string BackAndAgain = "click LevelSelectBackButton;wait 0.5;click PlayButton;wait 0.5;";
    /// <summary>
    /// Seeded stats: Egypt is 42.4 % complete, shown rounded as 42 %, with 7 collectibles. Japan is
    /// unlocked with 20 collectibles, and France is still locked.
    /// </summary>
    const string Played = "{\"egyptCollectibles\":7,\"egyptComplete\":42.4,\"egyptAttempts\":3,\"egyptJumps\":4,\"egyptTeleports\":2,\"japanUnlocked\":true,\"japanCollectibles\":20}";

    [Fact]
    public void LevelSelectShowsProgressAndStartsAnUnlockedLevel()
    {
        string device = Launch.Device(null, Played);
        string output = Launch.Run(device, ToLevelSelect + BackAndAgain + "screen;click JapanButton;wait 0.6;screen");
        // The slice from the first echoed screen up to the Japan click holds only the level-select
        // dump taken after reopening.
        string select = output.Between("> screen", "> click JapanButton");
        Assert.Contains("text EgyptPercentage: 42 %\ntext EgyptCollectables: 7", select);
        Assert.DoesNotContain("JapanLock", select);
        Assert.Contains("image FranceLock", select);
        Assert.Single(Regex.Matches(output, "analytics: Click_StartJapanLevel"));
        Assert.Contains("scene 3 JapanLevel", output.After("> wait 0.6"));
        // Starting a level also stores its scene index as the saved scene, which a later launch
        // opens directly.
        Assert.Contains("\"savedScene\":\"3\"", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
    }

    [Fact]
    public void LockedLevelShowsWhatItNeedsThenUnlocksForGoodOnceEarned()
    {
        string output = Launch.Run(Launch.Device(null, Played), ToLevelSelect + "click FranceButton;screen");
        Assert.Contains("sound: play LevelLock", output.After("> click FranceButton"));
        // France needs 100 of Japan's collectibles (50 per step, as the gating test shows), and
        // the popup puts the 20 held against that.
        Assert.Contains("text FranceLockedPopupText: Collect 100 \"Japanese Dolls\"  to unlock this level! |  | <color=#F1D6B2FF>20 / 100</color>", output);

        // With 120 collected the requirement is met. The first click plays the unlock and the
        // second starts the level, and the unlock is written to GameStats.dat so it outlasts the
        // run.
        string device = Launch.Device(null, Played.Replace("\"japanCollectibles\":20", "\"japanCollectibles\":120"));
        string earned = Launch.Run(device, ToLevelSelect + "screen;click FranceButton;wait 0.1;screen;click FranceButton;wait 0.6;screen");
        Assert.Contains("animation FranceLock: Unlockable", earned.Between("> screen", "> click FranceButton"));
        // The slice between the two France clicks holds the unlock itself: its sound, an
        // achievement report at progress 0, and the Unlock animation.
        string unlocked = earned.Between("> click FranceButton", "> click FranceButton");
        Assert.Contains("sound: play LevelUnlock", unlocked);
        Assert.Contains("achievements: CgkIw4LhotQCEAIQEw progress 0", unlocked);
        Assert.Contains("animation FranceLock: Unlock\n", unlocked);
        Assert.Contains("scene 4 FranceLevel", earned.After("> wait 0.6"));
        Assert.Contains("\"franceUnlocked\":true", File.ReadAllText(Path.Combine(device, "GameStats.dat")));
    }

    [Fact]
    public void InfoPopupShowsTheLevelsStats()
    {
        string output = Launch.Run(Launch.Device(null, Played), ToLevelSelect + BackAndAgain + "click EgyptInfoButton;screen;click EgyptInfoPopupClose;screen");
        Assert.Single(Regex.Matches(output, "analytics: Click_InfoEgyptLevel"));
        // The popup lists the seeded attempts, jumps and teleports, then the rounded completion:
        // 3, 4, 2 and 42 %.
        Assert.Contains("text EgyptInfoPopupText: 3 | 4 | 2 | 42 %", output.Between("> click EgyptInfoButton", "> click EgyptInfoPopupClose"));
        Assert.Single(Regex.Matches(output.Between("> click EgyptInfoButton", "> screen"), "sound: play ButtonClick"));
        Assert.DoesNotContain("EgyptInfoPopup", output.After("> click EgyptInfoPopupClose"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("{\"egyptCollectibles\":")]
    public void MissingEmptyOrCorruptStatsGiveTheDefaults(string stats)
    {
        // A null seed leaves the stats file absent and loads without a log; empty or truncated
        // JSON logs the failed load. In all three cases the defaults apply: Japan unlocked, France
        // locked, and no Egypt collectibles.
        string output = Launch.Run(Launch.Device(null, stats), ToLevelSelect + "screen");
        if (stats != null) Assert.Contains("log: Data not loaded.", output);
        string select = output.After("> screen");
        Assert.DoesNotContain("JapanLock", select);
        Assert.Contains("image FranceLock", select);
        Assert.Contains("text EgyptCollectables: 0", select);
    }

    [Fact]
    public void DeleteDataStartsOver()
    {
        // Pointing the data path at a seeded device makes GameStats.init read that device's stats
        // without a launch.
        Application.persistentDataPath = Launch.Device(null, Played);
        GameStats.init();
        Assert.Equal(7, GameStats.getCollectibles("EgyptLevel"));
        // Deleting removes the file and resets the stats in memory to the defaults, which keep
        // Japan unlocked and France locked.
        GameStats.deleteData();
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "GameStats.dat")));
        Assert.Equal(0, GameStats.getCollectibles("EgyptLevel"));
        Assert.True(GameStats.getLevelUnlocked("JapanLevel"));
        Assert.False(GameStats.getLevelUnlocked("FranceLevel"));
    }

    [Fact]
    public void EachLevelIsGatedByThePreviousLevelsCount()
    {
        // Each level in the list is seeded with one more collectible than the level before it. The
        // count read for level i's predecessor therefore equals i, and the requirement read for
        // level i − 1 is 50 × i: Egypt 50, Japan 100, France 150, Italy 200.
        Application.persistentDataPath = Launch.Device(null, "{\"egyptCollectibles\":1,\"japanCollectibles\":2,\"franceCollectibles\":3,\"italyCollectibles\":4}");
        GameStats.init();
        string[] levels = { "EgyptLevel", "JapanLevel", "FranceLevel", "ItalyLevel", "BritainLevel" };
        for (int i = 1; i < levels.Length; i++)
        {
            Assert.Equal(i, GameStats.getPreviousLevelCollectibles(levels[i]));
            Assert.Equal(50 * i, GameStats.getLevelUnlockRequiremenets(levels[i - 1]));
        }
        // The last level and an unknown name both return the same fixed value instead of failing,
        // and an unknown level counts as locked with no next level.
        Assert.Equal(696969, GameStats.getLevelUnlockRequiremenets("BritainLevel"));
        Assert.Equal(696969, GameStats.getCollectibles("AtlantisLevel"));
        Assert.False(GameStats.getLevelUnlocked("AtlantisLevel"));
        Assert.False(GameStats.getNextLevelUnlocked("BritainLevel"));
    }

    [Fact]
    public void StoredCompletionKeepsTheBestRun()
    {
        Application.persistentDataPath = Launch.Device();
        GameStats.init();
        // increaseLevelCompletion reads the static current level and percentage, so both are set
        // before each call.
        LevelControl.currentLevel = "ItalyLevel";
        LevelPercentage.percentage = 61.6f;
        GameStats.increaseLevelCompletion();
        LevelPercentage.percentage = 30f;
        GameStats.increaseLevelCompletion();
        // Only the best run is kept: 61.6 is stored as 62, and the later 30 does not lower it.
        // Saving and re-initialising shows the value is read back from disk.
        Assert.Equal(62, GameStats.getLevelCompletion("ItalyLevel"));
        GameStats.saveData();
        GameStats.init();
        Assert.Equal(62, GameStats.getLevelCompletion("ItalyLevel"));
    }

    [Fact]
    public void AchievementsSignInAtStartAndShowOnTheButton()
    {
        string device = Launch.Device(Launch.InEgypt);
        // The first run plays into the Egypt level and writes stats. Deleting only the preferences
        // then makes the second launch open the menu while the stats file stays.
        Launch.Run(device, "wait 1.55;wait 3.2");
        File.Delete(Path.Combine(device, "PlayerPrefs.json"));
        string output = Launch.Run(device, "wait 0.5;wait 10;click AchievementsButton");
        // Sign-in happens during launch, before the first scripted command is echoed.
        Assert.Contains("achievements: Play Games activated", output.Before("> wait 0.5"));
        Assert.Contains("achievements: player signed in\nlog: Authenticated, checking achievements\nlog: Got 4 achievements", output);
        string shown = output.After("> click AchievementsButton");
        Assert.Contains("analytics: Click_AchievementsButton", shown);
        // The shown list gives each achievement id with its progress, indented under the "shown"
        // line.
        Assert.Contains("achievements: shown\nachievements:   CgkIw4LhotQCEAIQEQ 20", shown);
    }

    /// <summary>
    /// Social platform that is its own local user, signs in at once, returns no achievements and
    /// records every progress report as "id progress".
    /// </summary>
    class Recorder : ISocialPlatform, ILocalUser
    {
        public readonly List<string> reports = new List<string>();
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool> callback) => callback(true);
        public void ReportProgress(string id, double progress, Action<bool> callback) { reports.Add(id + " " + progress); callback(true); }
        public void LoadAchievements(Action<IAchievement[]> callback) => callback(new IAchievement[0]);
        public void ShowAchievementsUI() { }
    }

    [Fact]
    public void ReportsSendEachLevelsIdsWithItsProgress()
    {
        var recorder = new Recorder();
        Social.Active = recorder;
        // Japan is seeded with 3 attempts, 20 jumps, 10 teleports and 2 collectibles; with
        // currentLevel set to Japan, each report below uses Japan's ids.
        Application.persistentDataPath = Launch.Device(null, "{\"japanAttempts\":3,\"japanJumps\":20,\"japanTeleports\":10,\"japanCollectibles\":2}");
        GameStats.init();
        LevelControl.currentLevel = "JapanLevel";
        SocialManager.reportAttemptsAchievement();
        SocialManager.reportJumpAchievement();
        SocialManager.reportTeleportAchievement();
        SocialManager.reportCollectablesAchievement();
        SocialManager.finishLevelAchievement();
        SocialManager.revealJumpAchievement("BritainLevel");
        LevelControl.currentLevel = "AtlantisLevel";
        SocialManager.reportAttemptsAchievement();
        // The expected progress follows from the seed: 3 attempts give 60, 20 jumps 40, 10
        // teleports 20, 2 collectibles 200/3, finishing 100, and revealing Britain's jump
        // achievement 0. The later Atlantis report adds no entry, since the list still has six.
        Assert.Equal(new[] { "CgkIw4LhotQCEAIQEg 60", "CgkIw4LhotQCEAIQCA 40", "CgkIw4LhotQCEAIQDQ 20",
            "CgkIw4LhotQCEAIQFw " + (200.0 / 3), "CgkIw4LhotQCEAIQAw 100", "CgkIw4LhotQCEAIQCw 0" }, recorder.reports);
    }
}
