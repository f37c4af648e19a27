using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the notice that the next level can be unlocked, with the notification sound, for a few
/// seconds. Static, so LevelControl can call it without a reference.
/// </summary>
public class UINotificationLevelUnlock : MonoBehaviour
{
    static UINotificationLevelUnlock current;

    public GameObject notification;
    public float displayDuration = 3f;

    void Awake()
    {
        current = this;
    }

    public static void showLevelUnlockNotification()
    {
        current.StartCoroutine(current.showNotification());
    }

    IEnumerator showNotification()
    {
        AudioManager.playSoundEffect(AudioManager.notificationSFX);
        notification.SetActive(true);
        yield return new WaitForSeconds(displayDuration);
        notification.SetActive(false);
    }
}
