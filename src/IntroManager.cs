/*
 * Drives the menu intro through this object's Animator. When the static playIntro flag is set,
 * Start fires the intro trigger, shows a skip button and starts the intro music. Otherwise it
 * fades the menu in and plays the menu music directly. disableSkipIntroButton, fadeMenu,
 * playMenuMusic and introEnd are public entry points for other callers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroManager : MonoBehaviour
{
    public static bool playIntro = true;

    public Button skipIntroButton;

    FadeOutMenu fader;
    Animator anim;
    int introAnimHash = Animator.StringToHash("PlayIntro");
    
    void Awake()
    {
        anim = GetComponent<Animator>();
        fader = GameObject.FindGameObjectWithTag("LevelScripts").GetComponent<FadeOutMenu>();
        // Restores normal speed, because the skip listener raises it to 10.
        anim.speed = 1.0f;
    }

    void Start()
    {
        if (playIntro == true)
        {
            anim.SetTrigger(introAnimHash);
            skipIntroButton.gameObject.SetActive(true);
            // Skipping does not jump to the end; it plays the rest ten times faster, so 5
            // remaining seconds finish in 0.5.
            skipIntroButton.onClick.AddListener(() => { anim.speed = 10.0f; AnalyticsManager.buttonClick("Click_SkipIntroButton"); });
            AudioManager.playIntroMusic();
        }
        else
        {
            fader.fadeMenu();
            playMenuMusic();
        }
    }

    IEnumerator fadeSkipIntroButton()
    {
        // Listeners are removed first, so a tap during the 0.2 second fade cannot trigger the
        // speed-up again.
        skipIntroButton.onClick.RemoveAllListeners();
        Image buttonColor = skipIntroButton.GetComponent<Image>();
        float elapsedTime = 0.0f;
        float duration = 0.2f;

        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;
            // Color.Lerp clamps t, so the last frame ends fully transparent even when elapsedTime
            // overshoots the duration.
            buttonColor.color = Color.Lerp(Color.white, Color.clear, elapsedTime / duration);
            yield return new WaitForEndOfFrame();
        }

        skipIntroButton.gameObject.SetActive(false);
    }

    public void disableSkipIntroButton()
    {
        StartCoroutine(fadeSkipIntroButton());
    }

    public void fadeMenu()
    {
        fader.fadeMenu();
    }

    public void playMenuMusic()
    {
        AudioManager.playLevelBGMusic(1);
    }

    public void introEnd()
    {
        GameObject.FindGameObjectWithTag("NativeDialogManager").GetComponent<RateNotifier>().checkRateUsNotify();
    }
}
