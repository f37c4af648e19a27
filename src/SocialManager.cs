/*
 * Reports per-level achievement progress through Social. Each report method reads a count for
 * LevelControl.currentLevel from GameStats, turns it into a percentage of its step and picks the
 * achievement ID from an if/else chain on the level name. Each reveal method takes a level name
 * and reports 0 for the same IDs. finishLevelAchievement reports 100 for the current level. A name
 * outside the five listed leaves the ID null, so nothing is sent, and every callback only logs.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System;

/// <summary>
/// Holds no instance state: every member is static, so callers use the class name directly.
/// </summary>
public class SocialManager
{
	/// <summary>
	/// Each step is the count that equals full progress, and progress is the percentage count * 100 / step.
	/// </summary>
	private static int attemptsAchievementStep = 5;
	/// <summary>
	/// Progress is not capped, so 80 jumps against this step of 50 reports 160.
	/// </summary>
	private static int jumpAchievementStep = 50;
	private static int teleportAchievementStep = 50;
	/// <summary>
	/// A step of 3 means three collectibles reach 100 percent.
	/// </summary>
	private static int collectiblesAchievementStep = 3;

	private static string achievementGroup = String.Empty;

    /// <summary>
    /// Marks the current level's completion achievement as fully done; it takes no level and uses
    /// LevelControl.currentLevel.
    /// </summary>
    public static void finishLevelAchievement()
    {
        // Stays null when currentLevel matches none of the five names, which skips the report
        // below.
        string achievementId = null;
        
        // CompareTo returns 0 only for equal strings, so each branch is an exact name match.
        if (LevelControl.currentLevel.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQAg";
        else if (LevelControl.currentLevel.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQAw";
        else if (LevelControl.currentLevel.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQBA";
        else if (LevelControl.currentLevel.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQBQ";
        else if (LevelControl.currentLevel.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQBg";

        if (achievementId != null)
        {
            achievementId.Insert(0, achievementGroup);
            // A progress of 100 completes the achievement. The callback runs later, once the
            // platform answers.
            Social.ReportProgress(achievementId, 100.0d, (bool success) =>
            {
                if (success) 
                    Debug.Log("Reporting Level Complete Achievement - successfull.");
                else 
                    Debug.Log("Reporting Level Complete Achievement - failed.");
            });
        }
        

    }

    /// <summary>
    /// Takes no argument and always measures the level stored in LevelControl.currentLevel.
    /// </summary>
    public static void reportAttemptsAchievement()
    {

        // The cast to double comes before the division, so 3 attempts * 100 / 5 gives 60 percent.
        double progress = (double)GameStats.getAttempts(LevelControl.currentLevel) * 100 / attemptsAchievementStep;
		
		// These IDs must match those in revealAttemptsAchievement, which reveals the same
		// achievements.
		string achievementId = null;
        
        if (LevelControl.currentLevel.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEQ";
        else if (LevelControl.currentLevel.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEg";
        else if (LevelControl.currentLevel.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEw";
        else if (LevelControl.currentLevel.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFA";
        else if (LevelControl.currentLevel.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFQ";

        if (achievementId != null)
        {
        
			achievementId.Insert(0, achievementGroup);
			// The lambda captures progress, so the log shows the value that was sent.
			Social.ReportProgress(achievementId, progress, (bool success) => {
			if(success)
				Debug.Log("Reporting Attempts Achievement with progress: " + progress + " - successfull.");
			else
				Debug.Log("Reporting Attempts Achievement with progress: " + progress + " - failed.");
			});
        }
		
		

	}

	/// <summary>
	/// Reports jump progress for the current level against the step of 50.
	/// </summary>
	public static void reportJumpAchievement()
    {
		// For example, 20 jumps * 100 / 50 gives 40. This table must match the one in
		// revealJumpAchievement.
		double progress = (double)GameStats.getJumps(LevelControl.currentLevel) * 100 / jumpAchievementStep;

        string achievementId = null;
        
        if (LevelControl.currentLevel.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQBw";
        else if (LevelControl.currentLevel.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCA";
        else if (LevelControl.currentLevel.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCQ";
        else if (LevelControl.currentLevel.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCg";
        else if (LevelControl.currentLevel.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCw";

        // Only a recognized level sends anything; otherwise the progress computed above goes
        // unused.
        if (achievementId != null)
        {
		
			achievementId.Insert(0, achievementGroup);
			// Social.ReportProgress answers asynchronously; a failure only reaches the log and is
			// not retried.
			Social.ReportProgress(achievementId, progress, (bool success) => {
			if(success)
				Debug.Log("Reporting Jump Achievement with progress: " + progress + " - successfull");
			else
				Debug.Log("Reporting Jump Achievement with progress: " + progress + " - failed.");
			});
        }
		
		

	}

	/// <summary>
	/// Follows the same pattern as the jump report but counts teleports for the current level.
	/// </summary>
	public static void reportTeleportAchievement()
    {
		// For example, 10 teleports * 100 / 50 gives 20. This table must match the one in
		// revealTeleportAchievement.
		double progress = (double)GameStats.getTeleports(LevelControl.currentLevel) * 100 / teleportAchievementStep;

        string achievementId = null;
        
        // The teleport IDs differ from the jump IDs, and each table keeps one achievement per
        // level.
        if (LevelControl.currentLevel.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDA";
        else if (LevelControl.currentLevel.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDQ";
        else if (LevelControl.currentLevel.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDg";
        else if (LevelControl.currentLevel.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDw";
        else if (LevelControl.currentLevel.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEA";

        if (achievementId != null)
        {
            
			achievementId.Insert(0, achievementGroup);
			Social.ReportProgress(achievementId, progress, (bool success) => {
			if(success)
				Debug.Log("Reporting Teleport Achievement with progress: " + progress + " - successfull.");
			else
				Debug.Log("Reporting Teleport Achievement with progress: " + progress + " - failed.");
			});
        }
		
		

	}

	/// <summary>
	/// Reports collectible progress for the current level; the step of 3 makes fractional
	/// percentages common.
	/// </summary>
	public static void reportCollectablesAchievement()
    {
		// For example, 2 collectibles * 100 / 3 gives about 66.7. This table must match the one in
		// revealCollectablesAchievement.
		double progress = (double)GameStats.getCollectibles(LevelControl.currentLevel) * 100 / collectiblesAchievementStep;

        string achievementId = null;
        if (LevelControl.currentLevel.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFg";
        else if (LevelControl.currentLevel.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFw";
        else if (LevelControl.currentLevel.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGA";
        else if (LevelControl.currentLevel.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGQ";
        else if (LevelControl.currentLevel.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGg";

        if (achievementId != null)
        {
            
            
			achievementId.Insert(0, achievementGroup);
			// With the step of 3, collecting all three reports exactly 100.
			Social.ReportProgress(achievementId, progress, (bool success) => {
			if(success)
				Debug.Log("Reporting Collectable Achievement with progress: " + progress + " - successfull.");
			else
				Debug.Log("Reporting Collectable Achievement with progress: " + progress + " - failed.");
			});
        }
		
		

	}

	/// <summary>
	/// Reporting 0 adds no progress and, on Play Games, reveals a hidden achievement.
	/// unlockLevelAnim calls this for the newly unlocked level.
	/// </summary>
	public static void revealAttemptsAchievement(string levelName)
    {
		string achievementId = null;
        // Unlike the report methods, the level comes from the argument, so a level can be revealed
        // while another one is current.
        if (levelName.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEQ";
        else if (levelName.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEg";
        else if (levelName.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEw";
        else if (levelName.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFA";
        else if (levelName.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFQ";

        if (achievementId != null)
        {
            achievementId.Insert(0, achievementGroup);
            Social.ReportProgress(achievementId, 0d, (bool success) =>
            {
                if (success)
                    Debug.Log("Revealing Attempts Achievement - successfull.");
                else
                    Debug.Log("Revealing Attempts Achievement - failed.");
            });
        }
		
	}

	/// <summary>
	/// Reveals the jump achievement for levelName, using the IDs that reportJumpAchievement uses.
	/// </summary>
	public static void revealJumpAchievement(string levelName)
    {
		string achievementId = null;
        if (levelName.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQBw";
        else if (levelName.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCA";
        else if (levelName.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCQ";
        else if (levelName.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCg";
        else if (levelName.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQCw";

        // The 0 report goes out only for the five known names.
        if (achievementId != null)
        {
            achievementId.Insert(0, achievementGroup);
            Social.ReportProgress(achievementId, 0d, (bool success) =>
            {
                if (success)
                    Debug.Log("Revealing Jump Achievement - successfull");
                else
                    Debug.Log("Revealing Jump Achievement - failed.");
            });
        }
		
	}

	/// <summary>
	/// Reveals the teleport achievement; its ID table matches the one in reportTeleportAchievement.
	/// </summary>
	public static void revealTeleportAchievement(string levelName)
    {
		string achievementId = null;
        if (levelName.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDA";
        else if (levelName.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDQ";
        else if (levelName.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDg";
        else if (levelName.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQDw";
        else if (levelName.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQEA";

        if (achievementId != null)
        {
            achievementId.Insert(0, achievementGroup);
            Social.ReportProgress(achievementId, 0d, (bool success) =>
            {
                if (success)
                    Debug.Log("Revealing Teleport Achievement - successfull.");
                else
                    Debug.Log("Revealing Teleport Achievement - failed.");
            });
        }
		
		

	}

	/// <summary>
	/// Reveals the collectibles achievement; unlockLevelAnim calls it last of the four reveals.
	/// </summary>
	public static void revealCollectablesAchievement(string levelName)
    {
		string achievementId = null;
        // Uses the same five level names as every other table; any other name reveals nothing.
        if (levelName.CompareTo("EgyptLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFg";
        else if (levelName.CompareTo("JapanLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQFw";
        else if (levelName.CompareTo("FranceLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGA";
        else if (levelName.CompareTo("ItalyLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGQ";
        else if (levelName.CompareTo("BritainLevel") == 0)
            achievementId = "CgkIw4LhotQCEAIQGg";

        if (achievementId != null)
        {
            achievementId.Insert(0, achievementGroup);
            // A failed reveal is only logged and is not retried here.
            Social.ReportProgress(achievementId, 0d, (bool success) =>
            {
                if (success)
                    Debug.Log("Revealing Collectable Achievement - successfull.");
                else
                    Debug.Log("Revealing Collectable Achievement - failed.");
            });
        }
		
		

	}


}
