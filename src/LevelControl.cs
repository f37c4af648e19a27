using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the run state of one level. gameRunning and gamePaused are static and are read by the
/// obstacles, the player and the percentage script to decide whether to move.
/// </summary>
public class LevelControl : MonoBehaviour
{
    // The reference to the player object.
    public Player player;

    // The reference to the tutorial manager.
    public TutorialManager tutorialManager;

    // The reference to the level manager.
    public LevelManager level;

    // The reference to the level percentage script/.
    public LevelPercentage levelPercentage;

    // The reference to the level complete script.
    public LevelComplete levelComplete;

    // The reference to the ads manager.
    public AdsManager adsManager;

    // The reference to the level string name.
    public static string currentLevel = null;

    // The flag wether the game is running or not.
    public static bool gameRunning;

    // The flag wether the game is paused or not.
    public static bool gamePaused;

    // The reference to the resume countdown reference.
    public Text resumeCountdownText;

    // The reference to the level attempts.
    private UIAttempts levelAttempts;

    // The reference to the collectibles present in the level.
    private GameObject[] collectibles;

    // The reference to the background objects to be scaled.
    public GameObject[] scaleBackgroundImages;

    // Called when the script instance is being loaded.
    void Awake() {
        // Get the current level.
        currentLevel = level.name;

        // Get refrence to all collectibles in the level.
        collectibles = GameObject.FindGameObjectsWithTag ("Collectable");

        // Get reference to the attempts UI script.
        levelAttempts = GameObject.FindGameObjectWithTag ("UIAttempts").GetComponent<UIAttempts>();

        // Get reference to the Ad Manager
        adsManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<AdsManager>();

        // Set the position of the back obstacle disabler.
        GameObject.FindGameObjectWithTag ("ObstacleAnimatorDisable").transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/25, Screen.height/2));

        // Set the position of the front obstacle enabler.
        GameObject.FindGameObjectWithTag ("ObstacleAnimatorEnable").transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height/2));

        // Set the scale of the background to the maximum with.

        for (int i = 0; i < scaleBackgroundImages.Length; i++) {
            // Scales each background sprite to the camera's world width, so the scale depends on
            // the screen aspect at load time.
            GameObject obj = scaleBackgroundImages [i];
            float width = obj.GetComponent<SpriteRenderer> ().sprite.bounds.size.x;
            float height = obj.GetComponent<SpriteRenderer> ().sprite.bounds.size.y;

            // An orthographic camera shows twice its size in world height; the width follows from
            // the screen aspect.
            float worldScreenHeight = (float)(Camera.main.orthographicSize * 2.0);
            float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

            if (i == 0) {
                // Background first layer should stretch to the full screen
                obj.transform.localScale = new Vector2 (worldScreenWidth / width, worldScreenHeight / height);
            } else {
                // The other layers should keep it aspect ratio
                obj.transform.localScale = new Vector2 (worldScreenWidth / width, worldScreenWidth / width);
            }
        }
    }

    // Start is called just before any of the Update methods is called the first time.
    void Start() {
        // Static flags outlive the scene, so they are cleared here before the first start.
        gameRunning = false;
        gamePaused = false;
        start();
    }

    // Method to start the game.
    public void start() {
        // All public controls run as coroutines on this object, so PauseGame's StopAllCoroutines
        // also cancels any of them still waiting.
        StartCoroutine (StartGame ());
    }

    // Method to pause the game.
    public void pause() {
        StartCoroutine (PauseGame ());
    }

    // Method to resume the game, could be called with a bool to trigger or not the countdown.
    public void resume(bool countdown) {
        StartCoroutine(ResumeGame(countdown));
    }

    // Method to restart the game.
    public void restart() {
        StartCoroutine (RestartGame ());
    }

    /// <summary>
    /// Same as restart but does not call start; used before an ad, and killPlayer restarts the
    /// level once the ad closes.
    /// </summary>
    public void reset() {
        StartCoroutine (ResetGame ());
    }

    // Method to end the game.
    public void end() {
        StartCoroutine (EndGame ());
    }

    private IEnumerator StartGame() {
        tutorialManager.startTutorial();

        // Waits while paused, so an attempt is only counted and the run only begins once play
        // resumes.
        while (gamePaused) {
            yield return new WaitForEndOfFrame ();
        }

        Debug.Log ("Starting the game.");

     
        // Each start counts as one attempt, including restarts after death and after an ad closes.
        GameStats.increaseAttempts();

        CollectablePickup.totalCollected = 0;
        UICollectableCount.updateUI();

        levelAttempts.showCurrentAttempt();

        gameRunning = true;

        // Shows the unlock notice only when the next level is still locked but the stored
        // collectibles already meet its requirement.
        if (GameStats.getNextLevelUnlocked(currentLevel) == false) {
            if (GameStats.getCollectibles(currentLevel) >= GameStats.getLevelUnlockRequiremenets(currentLevel)) {
                yield return new WaitForSeconds (1.5f);
                UINotificationLevelUnlock.showLevelUnlockNotification ();
            }
        }

        yield return new WaitForEndOfFrame ();
    }

    private IEnumerator PauseGame() {

        // Cancels a pending start or resume countdown so it cannot set gameRunning back to true
        // while paused.
        StopAllCoroutines ();

        // Hides a countdown that was cut off and puts its text back to 3 for the next resume.
        if (resumeCountdownText.gameObject.activeSelf) {
            resumeCountdownText.gameObject.SetActive (false);
            resumeCountdownText.GetComponent<Text> ().text = "3";
        }

        Debug.Log ("Pausing the game.");

        gameRunning = false;
        gamePaused = true;

        yield return new WaitForEndOfFrame ();
    }

    private IEnumerator ResumeGame(bool countdown) {

        // The countdown only runs when the game is actually stopped; otherwise resume is
        // immediate.
        if (countdown && !gameRunning) {
            resumeCountdownText.gameObject.SetActive (true);

            yield return new WaitForSeconds (2);
        }

        Debug.Log ("Resuming the game.");

        gameRunning = true;
        gamePaused = false;

        yield return new WaitForEndOfFrame ();
    }

    private IEnumerator RestartGame() {

        Debug.Log ("Restarting the game.");

        // Cleared before start so StartGame does not wait on a stale pause.
        gamePaused = false;

        player.resetPlayer ();
        level.resetLevel ();
        levelPercentage.resetLevelPercentage ();

        // Collectibles were found once in Awake, so reset reaches every one, including those
        // already picked up.
        for (int i = 0; i < collectibles.Length; i++) {
            collectibles [i].GetComponent<CollectablePickup> ().resetCollectable ();
        }

        start();

        yield return new WaitForEndOfFrame ();
    }

    private IEnumerator ResetGame() {
        Debug.Log ("Reseting the game.");

        gamePaused = false;

        player.resetPlayer();
        level.resetLevel();
        levelPercentage.resetLevelPercentage();

        for (int i = 0; i < collectibles.Length; i++) {

            collectibles[i].GetComponent<CollectablePickup>().resetCollectable();
        }

        yield return new WaitForEndOfFrame ();
    }

    private IEnumerator EndGame() {
        // Stops movement at once; the completion sequence then runs on the LevelComplete object.
        gameRunning = false;
        StartCoroutine (levelComplete.completeLevel ());

        yield return new WaitForEndOfFrame ();
    }


}
