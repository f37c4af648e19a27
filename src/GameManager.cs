using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lives on the object tagged "GameManager" and drives every fade, panel swap and scene load. Scene
/// 0 is the loading screen, 1 the Main Menu, and 2 to 6 the Egypt, Japan, France, Italy and Britain
/// levels.
/// </summary>
public class GameManager : MonoBehaviour {   // Singleton class
	public static GameManager current = null;

	public GameObject startMenu, levelSelectMenu, settingsMenu, creditsMenu, exitNotification;
	public Button playButton, likeButton, removeAdsButton, achievementsButton, rateUsButton, moreGamesButton, backButtonLevelSelect;
	public Button egyptLevelButton, japanLevelButton, franceLevelButton, italyLevelButton, britainLevelButton;
	public Button backButtonCredits, creditsButton;
	public Button toMainMenuButton, levelCompleteButton, shareButton;

	Fading screenFader;
	float menuFadeSpeed = 5f, sceneFadeSpeed = 1f;
	/// <summary>
	/// Menu swaps use half of menuFadeTime on each side of the swap. Scene loads wait the full
	/// sceneFadeTime before loading.
	/// </summary>
	float menuFadeTime = 0.3f, sceneFadeTime = 0.5f;
	float loadingScreenDuration = 1f;

	int androidBackButtonClickCount;

	ShareManager shareManager;

	public delegate void CallbackAfterTransition ();    // in future, any callback would qualify as long as this delegate signature is maintained
	public CallbackAfterTransition callbackAfterSceneTransition;	// can have functions attached to it, to be invoked in OnSceneLoaded

	/// <summary>
	/// Static, so the guard also covers a second instance. While it is true, sceneTransition calls
	/// do nothing, which stops a double tap from starting two loads.
	/// </summary>
	static bool changingScene = false;



	void Awake () {
		Application.targetFrameRate = 60;

		current = this;    // Singleton : "this" refers to the script on which this Awake is called. Since it's attached to the GameObject of GameManager prefab, it refers to THIS particular instance of GameManager;

		screenFader = GetComponent <Fading> ();
		shareManager = GetComponent <ShareManager> ();

		GameObject[] objects = GameObject.FindGameObjectsWithTag ("GameManager");

		// If more than one object carries the tag, the one that is not this instance is destroyed,
		// so current, set above, stays on a living object.
		if (objects.Length > 1) {	// prevents initialisation of ProjectInitialiser prefab in every scene via its GameManager prefab
			Destroy (objects [0] == gameObject ? objects [1] : objects [0]);
		}
	}

	void Start () {

		/* This Start() function causes issue because it is only called once whenever any scene is loaded. This means that if the loaded scene was the intro scene, then the game would
		 * remain at the Intro scene, because Start() only called one time. Since the level select is a menu in the same scene with MainMenu, the OnSceneLoaded is not called, for whenever these
		 * objects are destroyed and re-instantiated, since the scene doesn't change (stays MainMenu all the time). Hence references should be made to the MainMenu's UI elements
		 * in OnSceneLoaded, hence why that function has been programmed to do so.
		 */

		if (SceneManager.GetActiveScene ().buildIndex == 0) {
			// Only the loading screen starts the boot sequence. The other scenes rely on
			// OnSceneLoaded instead.
			StartCoroutine (loadingScreenTransition ());
		}
	}

	/// <summary>
	/// Catches Android's "Back" button Pressed event.
	/// </summary>
	void Update ()
	{

		// The first back press on the Main Menu shows the notice. A second press within the 2
		// second countdown quits.
		if (SceneManager.GetActiveScene ().buildIndex == 1 && Input.GetKeyUp (KeyCode.Escape)) { // if back button is pressed on the Android Device, and if on the main menu screen
			androidBackButtonClickCount++;
			if (androidBackButtonClickCount == 1) {
				exitNotification.SetActive (true);
				StartCoroutine (exitNotificationCountdown ());
			} else {
				Application.Quit ();
			}
		}

		// Releasing T clears every PlayerPrefs key, including savedScene, so the next boot falls
		// back to the Main Menu.
		if (Input.GetKeyUp (KeyCode.T)) {
			PlayerPrefs.DeleteAll ();
		}
	}

	// https://docs.unity3d.com/ScriptReference/SceneManagement.SceneManager-sceneLoaded.html
	void OnEnable () {
		Debug.Log ("OnEnable called");
		//Tell our 'OnSceneLoaded' function to start listening for a scene change event as soon as this script is enabled.
		SceneManager.sceneLoaded += OnSceneLoaded;
		}

	void OnDisable() {
		Debug.Log ("OnDisable");
		//Tell our 'OnSceneLoaded' function to stop listening for a scene change event as soon as this script is disabled.
		//Remember to always have an unsubscription for every delegate you subscribe to!
		SceneManager.sceneLoaded -= OnSceneLoaded;
		}

	/// <summary>
	/// At this point in time, a change in the scene has been detected. Whatever instances that were loaded in the previous scene, will not be lost, due to their DontDestroyOnLoad component. 
	/// Only the UI elements can be lost, especially the main menu screen. 
	/// This function runs as soon as a new scene is successfully loaded. Hence, it allows the referencing of UI elements using the 'FindGameObjectsWithTag' method, which exists
	/// in the LevelInfo script attached with the scene level camera / Vcam.
	/// </summary>
	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {

		int index = scene.buildIndex;
		StartCoroutine (AudioManager.fadeOutVolume (sceneFadeTime));

		// Scene 0 skips the fade-in and keeps the brightness it already has.
		if (index != 0) {	// if we're not in LoadingScreen
			screenFader.BeginFade (-1, sceneFadeSpeed);	// fade out
		}	// otherwise, brightness will be set to maximum from the start (where it was loaded on the load screen)

		if (index == 1) {	// if we are at the Main Menu

			LevelInfo levelInfo;
			levelInfo = GameObject.FindGameObjectWithTag ("LevelScripts").GetComponent<LevelInfo> ();

			// standard scene transition
			startMenu = levelInfo.levelObjectReferences [0];
			levelSelectMenu = levelInfo.levelObjectReferences [1];
			settingsMenu = levelInfo.levelObjectReferences [2];
			creditsMenu = levelInfo.levelObjectReferences [3];	
			playButton = levelInfo.levelObjectReferences [4].GetComponent <Button> ();
			likeButton = levelInfo.levelObjectReferences [5].GetComponent <Button> ();
			achievementsButton = levelInfo.levelObjectReferences [6].GetComponent <Button> ();
			rateUsButton = levelInfo.levelObjectReferences [7].GetComponent <Button> ();
			moreGamesButton = levelInfo.levelObjectReferences [8].GetComponent <Button> ();
			backButtonLevelSelect = levelInfo.levelObjectReferences [9].GetComponent <Button> ();
			egyptLevelButton = levelInfo.levelObjectReferences [10].GetComponent <Button> ();
			japanLevelButton = levelInfo.levelObjectReferences [11].GetComponent <Button> ();
			franceLevelButton = levelInfo.levelObjectReferences [12].GetComponent <Button> ();
			italyLevelButton = levelInfo.levelObjectReferences [13].GetComponent <Button> ();
			britainLevelButton = levelInfo.levelObjectReferences [14].GetComponent <Button> ();
			creditsButton = levelInfo.levelObjectReferences [15].GetComponent <Button> ();
			backButtonCredits = levelInfo.levelObjectReferences [16].GetComponent<Button> ();
			exitNotification = levelInfo.levelObjectReferences [17];
			removeAdsButton = levelInfo.levelObjectReferences [18].GetComponent<Button> ();

			playButton.onClick.AddListener (mainMenuToLevelSelect);
			likeButton.onClick.AddListener (mainMenuToFacebook);
			removeAdsButton.onClick.AddListener (removeAds);

			// Listeners run in the order they are added, so Authenticate is called before
			// ShowAchievementsUI on the same click.
			achievementsButton.onClick.AddListener (SocialIntegration.Authenticate);
			achievementsButton.onClick.AddListener (Social.ShowAchievementsUI);

			rateUsButton.onClick.AddListener (mainMenuToRateUs);
			moreGamesButton.onClick.AddListener (mainMenuToMoreGames);
			backButtonLevelSelect.onClick.AddListener (levelSelectToMainMenu);
			creditsButton.onClick.AddListener (mainMenuToCredits);
			backButtonCredits.onClick.AddListener (creditsToMainMenu);

			playButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_PlayButton"); });
			likeButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_LikeButton"); });
			achievementsButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_AchievementsButton"); });
			rateUsButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_RateUsButton"); });
			moreGamesButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_MoreGamesButton"); });
			creditsButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_CreditsButton"); });

		}

		if (index > 1) {	// if we are in a playable scene
			
			AudioManager.playLevelBGMusic (index);
		
			LevelInfo levelInfo;
			levelInfo = GameObject.FindGameObjectWithTag ("LevelScripts").GetComponent<LevelInfo> ();

			// In a level scene the array holds a different layout: 0 is back to menu, 1 is level
			// complete, 2 is share.
			toMainMenuButton = levelInfo.levelObjectReferences [0].GetComponent <Button> ();
			levelCompleteButton = levelInfo.levelObjectReferences [1].GetComponent <Button> ();
			shareButton = levelInfo.levelObjectReferences [2].GetComponent <Button> ();

			// The callback makes the player land on the level select panel after the Main Menu
			// scene loads, not on the start panel.
			toMainMenuButton.onClick.AddListener (delegate {startMainMenuLevel (new CallbackAfterTransition(mainMenuToLevelSelect)); });
			levelCompleteButton.onClick.AddListener (delegate {startMainMenuLevel (new CallbackAfterTransition (mainMenuToLevelSelect)); });
			shareButton.onClick.AddListener (delegate { shareManager.shareScreenshot (LevelControl.currentLevel); });

			toMainMenuButton.onClick.AddListener (delegate { AnalyticsManager.buttonClick ("Click_BackToMainMenu", LevelControl.currentLevel); });
			shareButton.onClick.AddListener (delegate { AnalyticsManager.buttonClick ("Click_ShareButton", LevelControl.currentLevel); });

		}

		// This runs after the references above are set, so a callback such as
		// mainMenuToLevelSelect can use the freshly found panels. It is cleared so it fires for
		// one load only.
		if (callbackAfterSceneTransition != null) {
			callbackAfterSceneTransition ();
			callbackAfterSceneTransition = null;	// has to be invoked at least once after a transition, else the Start() function will not call this callback.
		}
	}

	IEnumerator exitNotificationCountdown () {
		// This is the window for the second back press. Afterwards the count returns to 0.
		yield return new WaitForSeconds (2.0f);
		exitNotification.SetActive (false);
		androidBackButtonClickCount = 0;
	}

	IEnumerator loadingScreenTransition () {
		yield return new WaitForSeconds (loadingScreenDuration);
		// If no scene has been saved yet, the game boots into the Main Menu (1).
		int loadScene = PlayerPrefs.GetInt ("savedScene", 1);	// standard code to retrieve the last saved scene, and to boot up into that scene, or default to the Main Menu
		StartCoroutine (sceneTransition (loadScene));	// call loadingScreenDuration and then load the scene from this ProjectInitialiser class.
	}

	// Fade to black, Wait one fade duration, Swap the panels, Wait one fade duration, Fade to no black.
	IEnumerator menuTransition (GameObject inactiveMenu, GameObject activeMenu, CallbackAfterTransition callbackAfterTransition = null) {

		// Example with menuFadeTime 0.3: the screen darkens, the panels swap at 0.15 s, and the
		// fade back starts at 0.3 s. The swap stays hidden behind the dark screen.
		screenFader.BeginFade (1, menuFadeSpeed);
		yield return new WaitForSeconds (menuFadeTime / 2);
		inactiveMenu.SetActive (false);
		activeMenu.SetActive (true);
		// This runs after activeMenu is enabled, so the callback can reach objects on the new
		// panel.
		if (callbackAfterTransition != null) {
			callbackAfterTransition ();
		}
		yield return new WaitForSeconds (menuFadeTime / 2);
		screenFader.BeginFade (-1, menuFadeSpeed);
	}

	// Scene Transition
	// Async loading with loading screen not possible to do in Unity2018.1.6f1, https://forum.unity.com/threads/asynchronous-scene-loading-how-do-you-avoid-loading-screen-flicker.534093/
	IEnumerator sceneTransition (int sceneIndex) {

		if (!changingScene) {
			changingScene = true;
			StartCoroutine (AudioManager.fadeInVolume (sceneFadeTime));
			screenFader.BeginFade (1, sceneFadeSpeed);
			yield return new WaitForSeconds (sceneFadeTime);
			// The build index is read before LoadScene, so this stops the music of the scene being
			// left.
			AudioManager.stopLevelBGMusic (SceneManager.GetActiveScene ().buildIndex);
			SceneManager.LoadScene (sceneIndex);
			// The flag is cleared right after LoadScene is called, not when the new scene finishes
			// loading.
			changingScene = false;
		}
	}

	// Main Menu and Social Button Logic
	public void mainMenuToLevelSelect () {
		// The level buttons are wired only once the level select panel is active.
		StartCoroutine (menuTransition (startMenu, levelSelectMenu, new CallbackAfterTransition (updateUILevelSelectMenu)));
	}

	public void mainMenuToFacebook () {
		Application.OpenURL (ProjectInitialiser.Instance.facebookLink);
	}

	public void removeAds () {
		GetComponent <Purchaser> ().BuyRemoveAds ();
		AnalyticsManager.iapStarted ("remove_ads");
	}

	public void mainMenuToRateUs () {
		Application.OpenURL (ProjectInitialiser.Instance.androidStoreLink);
	}

	public void mainMenuToMoreGames () {
		Application.OpenURL (ProjectInitialiser.Instance.otherGameStoreLink);
	}

	public void mainMenuToSettings () {
		settingsMenu.SetActive (true);
	}

	public void mainMenuToCredits () {     // History, Credits for Audio, Credits for Graphics
		// This hides the settings popup while the credits panel is shown.
		StartCoroutine (menuTransition (startMenu, creditsMenu, new CallbackAfterTransition (callbackDisableSettingPopup)));
	}

	// Main Menu and Social Button Logic
	public void levelSelectToMainMenu () {
		StartCoroutine (menuTransition (levelSelectMenu, startMenu));
	}

	// Main Menu and Social Button Logic
	public void creditsToMainMenu () {
		StartCoroutine (menuTransition (creditsMenu, startMenu));
	}

	// Main Menu Land Buttons
	public void startMainMenuLevel (CallbackAfterTransition callback = null) {
		// prevent random IntroManager.cs to be ran when transitioning from the current scene to Level Select
		IntroManager.playIntro = false;
		// Saving 1 makes a restart boot into the Main Menu rather than the level being left.
		PlayerPrefs.SetInt ("savedScene", 1);	// set current level to MainMenu for Level Select
		StartCoroutine (sceneTransition (1));
		// Assigned after the coroutine starts. This still happens before the load, because
		// sceneTransition yields first. If a transition is already running, the callback is still
		// stored and fires on whatever scene loads next.
		callbackAfterSceneTransition = callback;
	}

	public void startEgyptLevel () {
		// Saving the index lets loadingScreenTransition resume this level on the next launch.
		PlayerPrefs.SetInt ("savedScene", 2);
		StartCoroutine (sceneTransition (2));
	}

	public void startJapanLevel () {
		PlayerPrefs.SetInt ("savedScene", 3);
		StartCoroutine (sceneTransition (3));
	}

	public void startFranceLevel () {
		PlayerPrefs.SetInt ("savedScene", 4);
		StartCoroutine (sceneTransition (4));
	}

	public void startItalyLevel () {
		PlayerPrefs.SetInt ("savedScene", 5);
		StartCoroutine (sceneTransition (5));
	}

	public void startBritainLevel () {
		PlayerPrefs.SetInt ("savedScene", 6);
		StartCoroutine (sceneTransition (6));
	}

	public void updateUILevelSelectMenu () {

		// LevelLocker is read from the same LevelScripts object that LevelInfo came from in the
		// Main Menu scene.
		LevelLocker levelLocker = GameObject.FindGameObjectWithTag ("LevelScripts").GetComponent<LevelLocker>();
		egyptLevelButton.onClick.RemoveAllListeners ();
		japanLevelButton.onClick.RemoveAllListeners ();
		franceLevelButton.onClick.RemoveAllListeners ();
		italyLevelButton.onClick.RemoveAllListeners ();
		britainLevelButton.onClick.RemoveAllListeners ();

		egyptLevelButton.onClick.AddListener (startEgyptLevel);
		japanLevelButton.onClick.AddListener (startJapanLevel);
		franceLevelButton.onClick.AddListener (startFranceLevel);
		italyLevelButton.onClick.AddListener (startItalyLevel);
		britainLevelButton.onClick.AddListener (startBritainLevel);

		egyptLevelButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_StartEgyptLevel"); });
		japanLevelButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_StartJapanLevel"); });
		franceLevelButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_StartFranceLevel"); });
		italyLevelButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_StartItalyLevel"); });
		britainLevelButton.onClick.AddListener(delegate { AnalyticsManager.buttonClick ("Click_StartBritainLevel"); });

		levelLocker.updateUILevelComponents ();
	}

	public void callbackDisableSettingPopup () {
		settingsMenu.SetActive (false);
	}

}

/// <summary>
/// Per-level counters and flags, with one field per country for each stat.
/// </summary>
[System.Serializable]
class StatsData {

	// collectibles
	public int egyptCollectibles;
	public int japanCollectibles;
	public int franceCollectibles;
	public int italyCollectibles;
	public int britainCollectibles;

	// attempts
	public int egyptAttempts;
	public int japanAttempts;
	public int franceAttempts;
	public int italyAttempts;
	public int britainAttempts;

	// jumps
	public int egyptJumps;
	public int japanJumps;
	public int franceJumps;
	public int italyJumps;
	public int britainJumps;

	// teleports
	public int egyptTeleports;
	public int japanTeleports;
	public int franceTeleports;
	public int italyTeleports;
	public int britainTeleports;

	// completeness
	public float egyptComplete;
	public float japanComplete;
	public float franceComplete;
	public float italyComplete;
	public float britainComplete;
	
	public bool egyptUnlocked;
	public bool japanUnlocked;
	public bool franceUnlocked;
	public bool italyUnlocked;
	public bool britainUnlocked;

}
