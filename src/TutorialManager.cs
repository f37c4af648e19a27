/*
 * Shows a one-time, two-step tutorial when the saved Tutorial value is zero, which is also
 * PlayerPrefs' default when the key is unset. It pauses the game, shows the left panel and
 * indicator for 3.5 seconds, then the right ones for 3.5 seconds, and records completion before
 * unpausing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static bool tutorialActive = false;

    public GameObject leftTutorialBG;
    public GameObject leftTutorialIndicator;
    public GameObject rightTutorialBG;
    public GameObject rightTutorialIndicator;

    public void startTutorial()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            StartCoroutine(tutorial());
        }
    }

    private IEnumerator tutorial()
    {
        LevelControl.gamePaused = true;
        tutorialActive = true;
        yield return new WaitForEndOfFrame();

        leftTutorialBG.SetActive(true);
        leftTutorialIndicator.SetActive(true);
        yield return new WaitForSeconds(3.5f);

        leftTutorialBG.SetActive(false);
        leftTutorialIndicator.SetActive(false);
        rightTutorialBG.SetActive(true);
        rightTutorialIndicator.SetActive(true);
        yield return new WaitForSeconds(3.5f);

        rightTutorialBG.SetActive(false);
        rightTutorialIndicator.SetActive(false);

        // Saved only after both steps, so a tutorial that does not reach this line shows again on
        // the next startTutorial call.
        PlayerPrefs.SetInt("Tutorial", 1);
        LevelControl.gamePaused = false;
        tutorialActive = false;
    }
}
