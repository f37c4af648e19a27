/*
 * Thin static wrappers that turn game events into CleverTap events. Each one builds a property
 * dictionary from its arguments and passes it, under a fixed or derived event name, to
 * CleverTapBinding.RecordEvent. Nothing is stored between calls.
 */
using System.Collections.Generic;
using CleverTap;

public class AnalyticsManager
{
    public static void gameOver(string levelName, string obstacleName, int percentage, int attempts)
    {
        CleverTapBinding.RecordEvent("GameOver", new Dictionary<string, object>()
        {
            {"Level", levelName},
            {"Obstacle", obstacleName},
            {"Percentage", percentage},
            {"Attempts", attempts}
        });
    }

    public static void levelComplete(string levelName, int levelAttempts, int collectiblesCollected)
    {
        CleverTapBinding.RecordEvent("LevelComplete", new Dictionary<string, object>()
        {
            {"Level", levelName},
            {"Attempts", levelAttempts},
            {"Collectibles collected", collectiblesCollected}
        });
    }

    /// <summary>
    /// A null levelName records the bare event name with no properties; otherwise the level is
    /// attached under the Level key.
    /// </summary>
    public static void buttonClick(string buttonName, string levelName = null)
    {
        if (levelName == null)
        {
            CleverTapBinding.RecordEvent(buttonName);
        }
        else
        {
            CleverTapBinding.RecordEvent(buttonName, new Dictionary<string, object>()
            {
                {"Level", levelName}
            });
        }
    }

    /// <summary>
    /// The dialog name itself becomes the event name, so each dialog appears as its own event
    /// carrying the boolean response.
    /// </summary>
    public static void dialogClick(string dialogName, bool response)
    {
        CleverTapBinding.RecordEvent(dialogName, new Dictionary<string, object>()
        {
            {"Response", response}
        });
    }

    public static void gameExit(string sceneName)
    {
        CleverTapBinding.RecordEvent("GameExit", new Dictionary<string, object>()
        {
            {"Scene", sceneName}
        });
    }

    public static void iapStarted(string productID)
    {
        // Appending the product ID to the event name gives each product its own event, and the ID
        // is repeated as a property.
        CleverTapBinding.RecordEvent("IAPStarted_" + productID, new Dictionary<string, object>
        {
            {"ProductID", productID}
        });
    }

    public static void iapComplete(string productID, bool complete)
    {
        CleverTapBinding.RecordEvent("IAPComplete_" + productID, new Dictionary<string, object>()
        {
            {"ProductID", productID},
            {"Complete", complete}
        });
    }

    public static void adShown(string adType)
    {
        CleverTapBinding.RecordEvent("AdShown", new Dictionary<string, object>
        {
            {"Ad Type", adType}
        });
    }

    public static void adOpened(string adType)
    {
        CleverTapBinding.RecordEvent("AdOpened", new Dictionary<string, object>
        {
            {"Ad Type", adType}
        });
    }

    /// <summary>
    /// The close handlers in AdsManager pass true for completed.
    /// </summary>
    public static void adFinished(string adType, bool completed)
    {
        CleverTapBinding.RecordEvent("AdFinished", new Dictionary<string, object>
        {
            {"Ad Type", adType},
            {"Completed", completed}
        });
    }
}
