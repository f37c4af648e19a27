/*
 * Runs the end-of-level sequence as a coroutine, which LevelControl.EndGame starts. It stops the
 * level music, plays the completion sound, records and saves this run's stats, and reports
 * achievements. It then opens the popup and counts this run's collectibles into the saved total
 * one at a time, 0.075 seconds apart, before clearing the run's count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelComplete : MonoBehaviour
{
    public GameObject levelCompletePopup; // The level complete popup
    public Text levelAttempts; // The level attempts UI text

    public Text collectiblesCountText; // The remaining collectibles count UI text
    public Text collectiblesCollectedPopupText; // The amount collected text
    public Text totalCollectiblesText; //The total of collectibles

    public IEnumerator completeLevel() {

        // Read before increaseCollectibles adds this run's pickups, so the popup can count up from
        // the old total.
        int previousCollectibles = GameStats.getCollectibles (LevelControl.currentLevel);

        AudioManager.stopLevelBGMusic (SceneManager.GetActiveScene ().buildIndex);

        yield return new WaitForSeconds (0.1f);

        AudioManager.playSoundEffect (AudioManager.levelCompleteSFX);

        AnalyticsManager.levelComplete (LevelControl.currentLevel, GameStats.getAttempts(LevelControl.currentLevel), CollectablePickup.totalCollected);

        GameStats.increaseLevelCompletion ();
        GameStats.increaseCollectibles (CollectablePickup.totalCollected);
        GameStats.saveData ();
        SocialManager.reportAttemptsAchievement ();
        SocialManager.reportJumpAchievement ();
        SocialManager.reportTeleportAchievement ();
        SocialManager.reportCollectablesAchievement();
        SocialManager.finishLevelAchievement ();
       
        totalCollectiblesText.text = string.Empty + previousCollectibles;

        levelAttempts.text = string.Empty + GameStats.getAttempts (LevelControl.currentLevel);
        levelCompletePopup.SetActive(true);

        // With 3 collected and 10 previous, the three steps show remaining 2,1,0, collected 1,2,3
        // and totals 11,12,13. With 0 collected, the loop is skipped.
        int count = 1;
        for (int i = CollectablePickup.totalCollected - 1; i >= 0; i--) {

            collectiblesCountText.text = string.Empty + i;
            collectiblesCollectedPopupText.text = string.Empty + count;
            totalCollectiblesText.text = string.Empty + (previousCollectibles + count);

            count++;

            yield return new WaitForSeconds (0.075f);
        }

        // Cleared only after the loop, because the loop reads it.
        CollectablePickup.totalCollected = 0;
    }
}
