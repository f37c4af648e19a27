/*
 * Holds the game's music and sound-effect AudioSources in static fields, so any code can play them
 * without a reference to this object. Awake fills those fields by position from the AudioSource
 * components on two child objects, so the component order in the editor decides which clip each
 * name gets. Start then reads saved preferences into the two static enable flags. The play helpers
 * check those flags but stopping does not, and the fade coroutines change the global listener
 * volume.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public GameObject audioBackground;
    public GameObject audioEffects;
    public static bool backgroundMusicEnabled;
    public static bool soundEffectsEnabled;

    public static AudioSource introMusic;

    public static AudioSource menuMusic,
        egyptBGMusic,
        japanBGMusic,
        franceBGMusic,
        italyBGMusic,
        britainBGMusic;

    public static AudioSource playerDeathSFX,
        playerTeleportSFX,
        newHighscoreSFX,
        levelCompleteSFX,
        levelUnlockSFX,
        levelLockSFX,
        buttonClickSFX,
        collectiblePickupSFX,
        notificationSFX;

    void Awake()
    {
        // audioBackground needs at least seven AudioSource components and audioEffects at least
        // eight, or the indexing below throws.
        AudioSource[] backgroundMusics = audioBackground.GetComponents<AudioSource>();
        introMusic = backgroundMusics[0];
        menuMusic = backgroundMusics[1];
        egyptBGMusic = backgroundMusics[2];
        japanBGMusic = backgroundMusics[3];
        franceBGMusic = backgroundMusics[4];
        italyBGMusic = backgroundMusics[5];
        britainBGMusic = backgroundMusics[6];

        AudioSource[] soundEffects = audioEffects.GetComponents<AudioSource>();
        playerDeathSFX = soundEffects[0];
        playerTeleportSFX = soundEffects[1];
        levelCompleteSFX = soundEffects[2];
        levelUnlockSFX = soundEffects[3];
        levelLockSFX = soundEffects[4];
        buttonClickSFX = soundEffects[5];
        collectiblePickupSFX = soundEffects[6];
        notificationSFX = soundEffects[7];
    }

    void Start()
    {
        //set the music to enabled by default
        if (PlayerPrefs.GetInt("Music") == 0 || PlayerPrefs.GetInt("Music") == 1)
        {
            backgroundMusicEnabled = true;
        }
        else
        {
            backgroundMusicEnabled = false;
        }

        //set the sound effects to enabled by default
        if (PlayerPrefs.GetInt("Effects") == 0 || PlayerPrefs.GetInt("Effects") == 1)
        {
            soundEffectsEnabled = true;
        }
        else
        {
            soundEffectsEnabled = false;
        }
    }

    public static void playIntroMusic()
    {
        if (backgroundMusicEnabled)
        {
            introMusic.Play();
        }
    }

    public static void playLevelBGMusic(int sceneIndex)
    {
        if (backgroundMusicEnabled)
        {
            // Build index 1 maps to menu music and indexes 2 to 6 to the five regional tracks; any
            // other index plays nothing.
            if (sceneIndex == 1)
            {
                menuMusic.Play();
            }
            else if (sceneIndex == 2)
            {
                egyptBGMusic.Play();
            }
            else if (sceneIndex == 3)
            {
                japanBGMusic.Play();
            }
            else if (sceneIndex == 4)
            {
                franceBGMusic.Play();
            }
            else if (sceneIndex == 5)
            {
                italyBGMusic.Play();
            }
            else if (sceneIndex == 6)
            {
                britainBGMusic.Play();
            }
        }
    }

    public static void stopLevelBGMusic(int sceneIndex)
    {
        if (sceneIndex == 1)
        {
            menuMusic.Stop();
            // For index 1 the intro track is also stopped, but only if it is playing.
            if (introMusic.isPlaying)
            {
                introMusic.Stop();
            }
        }

        if (sceneIndex == 2)
        {
            egyptBGMusic.Stop();
        }
        else if (sceneIndex == 3)
        {
            japanBGMusic.Stop();
        }
        else if (sceneIndex == 4)
        {
            franceBGMusic.Stop();
        }
        else if (sceneIndex == 5)
        {
            italyBGMusic.Stop();
        }
        else if (sceneIndex == 6)
        {
            britainBGMusic.Stop();
        }
    }

    public static void playSoundEffect(AudioSource sound)
    {
        if (soundEffectsEnabled)
        {
            sound.Play();
        }
    }

    public static IEnumerator fadeInVolume(float duration)
    {
        float elapsedTime = 0;

        // Moves AudioListener.volume from 1 toward 0 over duration seconds, one step per frame
        // end; e.g. with a duration of 2, 0.5 seconds elapsed gives a volume of 0.75. Lerp clamps
        // its factor, so the last step lands on 0.
        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;
            AudioListener.volume = Mathf.Lerp(1, 0, elapsedTime / duration);
            yield return new WaitForEndOfFrame();
        }
    }

    public static IEnumerator fadeOutVolume(float duration)
    {
        float elapsedTime = 0;

        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;
            // Mirrors the loop above, raising the volume from 0 to 1 instead.
            AudioListener.volume = Mathf.Lerp(0, 1, elapsedTime / duration);
            yield return new WaitForEndOfFrame();
        }
    }
}
