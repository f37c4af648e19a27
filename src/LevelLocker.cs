/*
 * UILevel holds the inspector-set widgets of one level-select entry and rebuilds its texts, lock
 * state and click listeners from GameStats. LevelLocker refreshes its five entries in a fixed
 * order. A locked level either shows a popup saying how many collectibles of the previous level it
 * needs or, once that count is reached, plays an unlockable animation and unlocks on the next
 * click. unlockLevelAnim stores the unlock before asking GameManager to refresh the menu, then
 * reveals that level's achievements.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UILevel
{
	public string levelName;
	public Button levelButton;
	public Image levelLock;
	public Text levelPercentageText;
	public Text collectiblesText;
	/// <summary>
	/// This threshold is compared with GameStats.getPreviousLevelCollectibles, not with this
	/// level's own count.
	/// </summary>
	public int collectiblesToUnlockLevel;
	public GameObject lockedLevelPopup;
	public Text lockedLevelPopupText;
	public Button infoButton;
	public GameObject infoStatsPopup;
	public Text infoStatsPopupText;

	/// <summary>
	/// The trigger hashes are computed once per instance and passed to SetTrigger on both the lock
	/// animator and the button animator.
	/// </summary>
	private int unlockabaleAnimHash = Animator.StringToHash("Unlockable");
	private int unlockAnimHash = Animator.StringToHash("Unlock");

    public void updateLevelSelectUI()
    {
        int collectibles = GameStats.getCollectibles(levelName);
        float completion = GameStats.getLevelCompletion(levelName);
        bool unlocked = GameStats.getLevelUnlocked(levelName);

        // This call's own pair is replaced, so every call leaves one pair and the click sound stays.
        // The same lambda on the same UILevel makes an equal delegate, so RemoveListener finds it.
        UnityEngine.Events.UnityAction infoClick = () => { AnalyticsManager.buttonClick("Click_Info" + levelName, null); };
        infoButton.onClick.RemoveListener(enableInfoPopup);
        infoButton.onClick.RemoveListener(infoClick);
        infoButton.onClick.AddListener(enableInfoPopup);
        infoButton.onClick.AddListener(infoClick);

        // Uses default float formatting, so 42.5 shows as "42.5 %".
        levelPercentageText.text = completion + " %";
        collectiblesText.text = collectibles + string.Empty;


        // EgyptLevel never enters the locked branch, so it stays playable even when GameStats does
        // not mark it unlocked.
        if (!unlocked && levelName.CompareTo("EgyptLevel") != 0)
        {
            // Clears the runtime listeners left by earlier refreshes, so popup and unlock handlers
            // never stack up on one button.
            levelButton.onClick.RemoveAllListeners();
            levelButton.GetComponent<Image>().color = levelButton.colors.disabledColor;
            levelLock.gameObject.SetActive(true);

            // For example, with a threshold of 3, a previous level with 2 collectibles leads to
            // the popup and one with 3 makes this level unlockable.
            if (GameStats.getPreviousLevelCollectibles(levelName) < collectiblesToUnlockLevel)
            {
                levelButton.onClick.AddListener(enableLockedPopup);
                levelButton.onClick.AddListener(() => { AnalyticsManager.buttonClick("Click_Locked" + levelName, null); });
                levelButton.onClick.AddListener(() => { AudioManager.playSoundEffect(AudioManager.levelLockSFX); });
            }
            else
            {
                levelLock.GetComponent<Animator>().SetTrigger(unlockabaleAnimHash);
                levelButton.animator.SetTrigger(unlockabaleAnimHash);
                levelButton.onClick.AddListener(unlockLevelAnim);
                levelButton.onClick.AddListener(() => { AnalyticsManager.buttonClick("Click_Unlock" + levelName, null);});

            }
        }

    }

    public void unlockLevelAnim()
    {
        levelLock.GetComponent<Animator>().SetTrigger(unlockAnimHash);
        levelButton.GetComponent<Image>().color = levelButton.colors.normalColor;
        levelButton.animator.SetTrigger(unlockAnimHash);
        // Removing the unlock listener keeps a second click from running the unlock again.
        levelButton.onClick.RemoveAllListeners();

        // The unlock is stored before the menu refresh, so that refresh reads this level as
        // unlocked.
        GameStats.unlockLevel(levelName);
        GameManager.current.updateUILevelSelectMenu();

        AudioManager.playSoundEffect(AudioManager.levelUnlockSFX);
        SocialManager.revealAttemptsAchievement(levelName);
		SocialManager.revealJumpAchievement(levelName);
		SocialManager.revealTeleportAchievement(levelName);
		SocialManager.revealCollectablesAchievement(levelName);
    }

    public void enableLockedPopup()
    {
        // For names outside the four listed, country stays null and concatenation treats it as
        // empty, giving "Collect 3 to unlock this level!".
        string country = null;
        if (levelName.CompareTo("JapanLevel") == 0)
            country = " \"Egyptian Cats\" ";
        else if (levelName.CompareTo("FranceLevel") == 0)
            country = " \"Japanese Dolls\" ";
        else if (levelName.CompareTo("ItalyLevel") == 0)
            country = " \"French Fragrances\" ";
        else if (levelName.CompareTo("BritainLevel") == 0)
            country = " \"Venetian Masks\" ";
        // The second line shows the previous level's count against the target, such as "2 / 3", in
        // a rich-text color tag.
        lockedLevelPopupText.text = "Collect " + collectiblesToUnlockLevel + country + " to unlock this level!\n\n<color=#F1D6B2FF>"
                                    + GameStats.getPreviousLevelCollectibles(levelName) + " / " + collectiblesToUnlockLevel + "</color>";
        lockedLevelPopup.SetActive(true);
    }

    public void enableInfoPopup()
    {
  
        // Shows four lines in order: attempts, jumps, teleports and completion percentage.
        infoStatsPopupText.text = GameStats.getAttempts(levelName) + "\n" + GameStats.getJumps(levelName) + "\n" + GameStats.getTeleports(levelName) + "\n" + GameStats.getLevelCompletion(levelName) + " %";
        infoStatsPopup.SetActive(true);
    }
}

public class LevelLocker : MonoBehaviour
{
    
    public UILevel egypt, japan, france, italy, britain;
    
    public void updateUILevelComponents()
    {
        egypt.updateLevelSelectUI();
        japan.updateLevelSelectUI();
        france.updateLevelSelectUI();
        italy.updateLevelSelectUI();
        britain.updateLevelSelectUI();
        
	}

	
}
