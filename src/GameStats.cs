/*
 * Keeps per-level play statistics for five fixed levels in static fields and persists them as JSON
 * in the persistent data directory. Start loads the file if it exists and otherwise resets to
 * defaults. OnApplicationQuit writes the stats back, so changes reach disk only on quit or an
 * explicit saveData call. The increase methods route by LevelControl.currentLevel, while the
 * getters take a level name, and both match names against the five constants. An unrecognized name
 * changes nothing, and the getters then return UNKNOWN_LEVEL_VALUE or false.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStats : MonoBehaviour
{
    /// <summary>
    /// A level name must compare equal to one of these constants to be counted or read. A name that
    /// differs in case matches none of them.
    /// </summary>
    const string EGYPT_LEVEL = "EgyptLevel";
    const string JAPAN_LEVEL = "JapanLevel";
    const string FRANCE_LEVEL = "FranceLevel";
    const string ITALY_LEVEL = "ItalyLevel";
    const string BRITAIN_LEVEL = "BritainLevel";
    /// <summary>
    /// Returned by the int and float getters when a name matches none of their branches.
    /// </summary>
    const int UNKNOWN_LEVEL_VALUE = 696969;

    /// <summary>
    /// Thirty static fields, six stats for each of five levels, shared across instances for the
    /// whole session. saveData and loadData copy them one by one to and from StatsData, so adding a
    /// stat means touching the fields, resetStats, both copy methods and StatsData.
    /// </summary>
    static int egyptCollectibles;
    static int japanCollectibles;
    static int franceCollectibles;
    static int italyCollectibles;
    static int britainCollectibles;

    static int egyptAttempts;
    static int japanAttempts;
    static int franceAttempts;
    static int italyAttempts;
    static int britainAttempts;

    static int egyptJumps;
    static int japanJumps;
    static int franceJumps;
    static int italyJumps;
    static int britainJumps;

    static int egyptTeleports;
    static int japanTeleports;
    static int franceTeleports;
    static int italyTeleports;
    static int britainTeleports;

    /// <summary>
    /// Best completion percentage per level, stored unrounded. getLevelCompletion rounds it only
    /// when it is read.
    /// </summary>
    static float egyptComplete;
    static float japanComplete;
    static float franceComplete;
    static float italyComplete;
    static float britainComplete;

    /// <summary>
    /// resetStats starts Egypt and Japan unlocked and the other three locked. unlockLevel can then
    /// set Japan through Britain to true.
    /// </summary>
    static bool egyptUnlocked;
    static bool japanUnlocked;
    static bool franceUnlocked;
    static bool italyUnlocked;
    static bool britainUnlocked;

    static string dataFilePath
    {
        // Rebuilt on each access from the same directory, so save, load and delete all target one
        // file.
        get { return Application.persistentDataPath + "/GameStats.dat"; }
    }

    static bool isLevel(string levelName, string level)
    {
        // CompareTo returns zero for equal strings. A null levelName, or a null currentLevel in
        // isCurrentLevel, throws NullReferenceException here.
        return levelName.CompareTo(level) == 0;
    }

    static bool isCurrentLevel(string level)
    {
        return isLevel(LevelControl.currentLevel, level);
    }

    void Start()
    {
        // Until init runs, the statics hold C# defaults: zero counts and every level locked, even
        // Egypt.
        init();
    }

    void OnApplicationQuit()
    {
        // Saves before reporting the exit with the active scene's name.
        saveData();
        AnalyticsManager.gameExit(SceneManager.GetActiveScene().name);
    }

    public static void init()
    {
        // Chooses between loading and resetting by file presence alone. A file that exists but
        // cannot be parsed is handled inside loadData.
        if (File.Exists(dataFilePath))
        {
            loadData();
        }
        else
        {
            resetStats();
        }
    }

    static void resetStats()
    {
        egyptCollectibles = 0;
        japanCollectibles = 0;
        franceCollectibles = 0;
        italyCollectibles = 0;
        britainCollectibles = 0;

        egyptAttempts = 0;
        japanAttempts = 0;
        franceAttempts = 0;
        italyAttempts = 0;
        britainAttempts = 0;

        egyptJumps = 0;
        japanJumps = 0;
        franceJumps = 0;
        italyJumps = 0;
        britainJumps = 0;

        egyptTeleports = 0;
        japanTeleports = 0;
        franceTeleports = 0;
        italyTeleports = 0;
        britainTeleports = 0;

        egyptComplete = 0.0f;
        japanComplete = 0.0f;
        franceComplete = 0.0f;
        italyComplete = 0.0f;
        britainComplete = 0.0f;

        egyptUnlocked = true;
        japanUnlocked = true;
        franceUnlocked = false;
        italyUnlocked = false;
        britainUnlocked = false;
    }

    /// <summary>
    /// Snapshots every static into a new StatsData and overwrites the whole file with JsonUtility's
    /// output. Any IO exception from WriteAllText reaches the caller uncaught.
    /// </summary>
    public static void saveData()
    {
        StatsData data = new StatsData();

        data.egyptCollectibles = egyptCollectibles;
        data.japanCollectibles = japanCollectibles;
        data.franceCollectibles = franceCollectibles;
        data.italyCollectibles = italyCollectibles;
        data.britainCollectibles = britainCollectibles;

        data.egyptAttempts = egyptAttempts;
        data.japanAttempts = japanAttempts;
        data.franceAttempts = franceAttempts;
        data.italyAttempts = italyAttempts;
        data.britainAttempts = britainAttempts;

        data.egyptJumps = egyptJumps;
        data.japanJumps = japanJumps;
        data.franceJumps = franceJumps;
        data.italyJumps = italyJumps;
        data.britainJumps = britainJumps;

        data.egyptTeleports = egyptTeleports;
        data.japanTeleports = japanTeleports;
        data.franceTeleports = franceTeleports;
        data.italyTeleports = italyTeleports;
        data.britainTeleports = britainTeleports;

        data.egyptComplete = egyptComplete;
        data.japanComplete = japanComplete;
        data.franceComplete = franceComplete;
        data.italyComplete = italyComplete;
        data.britainComplete = britainComplete;

        data.egyptUnlocked = egyptUnlocked;
        data.japanUnlocked = japanUnlocked;
        data.franceUnlocked = franceUnlocked;
        data.italyUnlocked = italyUnlocked;
        data.britainUnlocked = britainUnlocked;

        File.WriteAllText(dataFilePath, JsonUtility.ToJson(data));
        Debug.Log("Data saved.");
    }

    public static void loadData()
    {
        StatsData data;
        // Only ArgumentException is caught, so a failed file read still throws out of here. This
        // is why init checks File.Exists first.
        try
        {
            data = JsonUtility.FromJson<StatsData>(File.ReadAllText(dataFilePath));
        }
        catch (ArgumentException)
        {
            data = null;
        }

        // A null or unparsable result falls back to defaults. The unreadable file stays on disk
        // until the next saveData overwrites it.
        if (data == null)
        {
            Debug.Log("Data not loaded.");
            resetStats();
            return;
        }

        egyptCollectibles = data.egyptCollectibles;
        japanCollectibles = data.japanCollectibles;
        franceCollectibles = data.franceCollectibles;
        italyCollectibles = data.italyCollectibles;
        britainCollectibles = data.britainCollectibles;

        egyptAttempts = data.egyptAttempts;
        japanAttempts = data.japanAttempts;
        franceAttempts = data.franceAttempts;
        italyAttempts = data.italyAttempts;
        britainAttempts = data.britainAttempts;

        egyptJumps = data.egyptJumps;
        japanJumps = data.japanJumps;
        franceJumps = data.franceJumps;
        italyJumps = data.italyJumps;
        britainJumps = data.britainJumps;

        egyptTeleports = data.egyptTeleports;
        japanTeleports = data.japanTeleports;
        franceTeleports = data.franceTeleports;
        italyTeleports = data.italyTeleports;
        britainTeleports = data.britainTeleports;

        egyptComplete = data.egyptComplete;
        japanComplete = data.japanComplete;
        franceComplete = data.franceComplete;
        italyComplete = data.italyComplete;
        britainComplete = data.britainComplete;

        egyptUnlocked = data.egyptUnlocked;
        japanUnlocked = data.japanUnlocked;
        franceUnlocked = data.franceUnlocked;
        italyUnlocked = data.italyUnlocked;
        britainUnlocked = data.britainUnlocked;
    }

    public static void deleteData()
    {
        // File.Delete does not throw when the file is already gone. init then finds no file and
        // restores first-run defaults in memory only, writing nothing until the next save.
        File.Delete(dataFilePath);
        init();
    }

    /// <summary>
    /// Adds count to the current level's total, and any int works, including zero or negative. For
    /// example, count 3 in JapanLevel raises japanCollectibles from 10 to 13.
    /// </summary>
    public static void increaseCollectibles(int count = 1)
    {
        if (isCurrentLevel(EGYPT_LEVEL))
            egyptCollectibles += count;
        else if (isCurrentLevel(JAPAN_LEVEL))
            japanCollectibles += count;
        else if (isCurrentLevel(FRANCE_LEVEL))
            franceCollectibles += count;
        else if (isCurrentLevel(ITALY_LEVEL))
            italyCollectibles += count;
        else if (isCurrentLevel(BRITAIN_LEVEL))
            britainCollectibles += count;
    }

    /// <summary>
    /// Routes the same way as increaseCollectibles, adding one per call.
    /// </summary>
    public static void increaseAttempts()
    {
        if (isCurrentLevel(EGYPT_LEVEL))
            egyptAttempts++;
        else if (isCurrentLevel(JAPAN_LEVEL))
            japanAttempts++;
        else if (isCurrentLevel(FRANCE_LEVEL))
            franceAttempts++;
        else if (isCurrentLevel(ITALY_LEVEL))
            italyAttempts++;
        else if (isCurrentLevel(BRITAIN_LEVEL))
            britainAttempts++;
    }

    /// <summary>
    /// Adds one jump to the current level; an unmatched currentLevel changes nothing.
    /// </summary>
    public static void increaseJumps()
    {
        if (isCurrentLevel(EGYPT_LEVEL))
            egyptJumps++;
        else if (isCurrentLevel(JAPAN_LEVEL))
            japanJumps++;
        else if (isCurrentLevel(FRANCE_LEVEL))
            franceJumps++;
        else if (isCurrentLevel(ITALY_LEVEL))
            italyJumps++;
        else if (isCurrentLevel(BRITAIN_LEVEL))
            britainJumps++;
    }

    /// <summary>
    /// Adds one teleport to the current level; an unmatched currentLevel changes nothing.
    /// </summary>
    public static void increaseTeleports()
    {
        if (isCurrentLevel(EGYPT_LEVEL))
            egyptTeleports++;
        else if (isCurrentLevel(JAPAN_LEVEL))
            japanTeleports++;
        else if (isCurrentLevel(FRANCE_LEVEL))
            franceTeleports++;
        else if (isCurrentLevel(ITALY_LEVEL))
            italyTeleports++;
        else if (isCurrentLevel(BRITAIN_LEVEL))
            britainTeleports++;
    }

    /// <summary>
    /// Keeps only the best percentage. A run at 42.7 over a stored 40 stores 42.7, while a later 30
    /// leaves it unchanged. Because each level test shares its condition with the comparison, a
    /// lower value falls through to the later branches, whose own level tests then fail.
    /// </summary>
    public static void increaseLevelCompletion()
    {
        float percentage = LevelPercentage.percentage;

        if (isCurrentLevel(EGYPT_LEVEL) && egyptComplete < percentage)
            egyptComplete = percentage;
        else if (isCurrentLevel(JAPAN_LEVEL) && japanComplete < percentage)
            japanComplete = percentage;
        else if (isCurrentLevel(FRANCE_LEVEL) && franceComplete < percentage)
            franceComplete = percentage;
        else if (isCurrentLevel(ITALY_LEVEL) && italyComplete < percentage)
            italyComplete = percentage;
        else if (isCurrentLevel(BRITAIN_LEVEL) && britainComplete < percentage)
            britainComplete = percentage;
    }

    /// <summary>
    /// Egypt has no branch here, since it starts unlocked in resetStats. Passing EgyptLevel or an
    /// unknown name changes nothing, and a new unlock reaches disk only on the next saveData.
    /// </summary>
    public static void unlockLevel(string levelName)
    {
        if (isLevel(levelName, JAPAN_LEVEL))
            japanUnlocked = true;
        else if (isLevel(levelName, FRANCE_LEVEL))
            franceUnlocked = true;
        else if (isLevel(levelName, ITALY_LEVEL))
            italyUnlocked = true;
        else if (isLevel(levelName, BRITAIN_LEVEL))
            britainUnlocked = true;
    }

    /// <summary>
    /// The threshold is keyed by the name passed in: 50 for EgyptLevel, rising by 50 per level to
    /// 200 for ItalyLevel. BritainLevel and unknown names get UNKNOWN_LEVEL_VALUE.
    /// </summary>
    public static int getLevelUnlockRequiremenets(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return 50;
        if (isLevel(levelName, JAPAN_LEVEL)) return 100;
        if (isLevel(levelName, FRANCE_LEVEL)) return 150;
        if (isLevel(levelName, ITALY_LEVEL)) return 200;
        return UNKNOWN_LEVEL_VALUE;
    }

    /// <summary>
    /// Returns the collectibles of the level before the one named, in the order Egypt, Japan,
    /// France, Italy, Britain. EgyptLevel has no predecessor and gets UNKNOWN_LEVEL_VALUE.
    /// </summary>
    public static int getPreviousLevelCollectibles(string levelName)
    {
        if (isLevel(levelName, JAPAN_LEVEL)) return egyptCollectibles;
        if (isLevel(levelName, FRANCE_LEVEL)) return japanCollectibles;
        if (isLevel(levelName, ITALY_LEVEL)) return franceCollectibles;
        if (isLevel(levelName, BRITAIN_LEVEL)) return italyCollectibles;
        return UNKNOWN_LEVEL_VALUE;
    }

    /// <summary>
    /// This and the following int getters check the five names in order and return the first
    /// match's stored count.
    /// </summary>
    public static int getCollectibles(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return egyptCollectibles;
        if (isLevel(levelName, JAPAN_LEVEL)) return japanCollectibles;
        if (isLevel(levelName, FRANCE_LEVEL)) return franceCollectibles;
        if (isLevel(levelName, ITALY_LEVEL)) return italyCollectibles;
        if (isLevel(levelName, BRITAIN_LEVEL)) return britainCollectibles;
        return UNKNOWN_LEVEL_VALUE;
    }

    public static int getAttempts(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return egyptAttempts;
        if (isLevel(levelName, JAPAN_LEVEL)) return japanAttempts;
        if (isLevel(levelName, FRANCE_LEVEL)) return franceAttempts;
        if (isLevel(levelName, ITALY_LEVEL)) return italyAttempts;
        if (isLevel(levelName, BRITAIN_LEVEL)) return britainAttempts;
        return UNKNOWN_LEVEL_VALUE;
    }

    public static int getJumps(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return egyptJumps;
        if (isLevel(levelName, JAPAN_LEVEL)) return japanJumps;
        if (isLevel(levelName, FRANCE_LEVEL)) return franceJumps;
        if (isLevel(levelName, ITALY_LEVEL)) return italyJumps;
        if (isLevel(levelName, BRITAIN_LEVEL)) return britainJumps;
        return UNKNOWN_LEVEL_VALUE;
    }

    public static int getTeleports(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return egyptTeleports;
        if (isLevel(levelName, JAPAN_LEVEL)) return japanTeleports;
        if (isLevel(levelName, FRANCE_LEVEL)) return franceTeleports;
        if (isLevel(levelName, ITALY_LEVEL)) return italyTeleports;
        if (isLevel(levelName, BRITAIN_LEVEL)) return britainTeleports;
        return UNKNOWN_LEVEL_VALUE;
    }

    /// <summary>
    /// Mathf.Round sends halves to the even neighbour, so a stored 42.5 reads as 42 and 43.5 reads
    /// as 44.
    /// </summary>
    public static float getLevelCompletion(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return Mathf.Round(egyptComplete);
        if (isLevel(levelName, JAPAN_LEVEL)) return Mathf.Round(japanComplete);
        if (isLevel(levelName, FRANCE_LEVEL)) return Mathf.Round(franceComplete);
        if (isLevel(levelName, ITALY_LEVEL)) return Mathf.Round(italyComplete);
        if (isLevel(levelName, BRITAIN_LEVEL)) return Mathf.Round(britainComplete);
        return UNKNOWN_LEVEL_VALUE;
    }

    /// <summary>
    /// Unknown names read as locked.
    /// </summary>
    public static bool getLevelUnlocked(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return egyptUnlocked;
        if (isLevel(levelName, JAPAN_LEVEL)) return japanUnlocked;
        if (isLevel(levelName, FRANCE_LEVEL)) return franceUnlocked;
        if (isLevel(levelName, ITALY_LEVEL)) return italyUnlocked;
        if (isLevel(levelName, BRITAIN_LEVEL)) return britainUnlocked;
        return false;
    }

    /// <summary>
    /// Reads the flag of the level after the one named. BritainLevel is last and, like unknown
    /// names, gets false.
    /// </summary>
    public static bool getNextLevelUnlocked(string levelName)
    {
        if (isLevel(levelName, EGYPT_LEVEL)) return japanUnlocked;
        if (isLevel(levelName, JAPAN_LEVEL)) return franceUnlocked;
        if (isLevel(levelName, FRANCE_LEVEL)) return italyUnlocked;
        if (isLevel(levelName, ITALY_LEVEL)) return britainUnlocked;
        return false;
    }
}
