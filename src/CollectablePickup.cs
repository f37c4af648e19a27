/*
 * Animates one collectable. While it is enabled it pulses its scale. When a caller runs
 * collectAnimation, it counts the pickup, flies toward the UI counter while shrinking, then hides
 * itself and refreshes the counter. The UI target is looked up and converted once and shared by
 * all instances through static fields. resetCollectable puts the object back where Awake found it
 * and re-enables it, which restarts the pulse through OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectablePickup : MonoBehaviour
{
    public static bool playIdleAnimation = true;

    public static int totalCollected;
    static Transform targetScreenPosition;
    static Vector3 targetWorldPosition;

    Transform parent;
    Vector3 startingPosition;
    Vector3 startingScale;

    void Awake()
    {
        if (!targetScreenPosition)
        {
            targetScreenPosition = GameObject.FindGameObjectWithTag("UICollectableImage").GetComponent<Transform>();
        }
        parent = transform.parent;
        startingPosition = transform.position;
        startingScale = transform.localScale;
    }

    void Start()
    {
        // The target is converted only while it is still zero, so the first instance to start
        // computes it and every later instance reuses that value, even if the UI or camera moves
        // afterwards.
        if(targetWorldPosition == Vector3.zero)
            targetWorldPosition = Camera.main.ScreenToWorldPoint(targetScreenPosition.position);
    }

    void OnEnable()
    {
        // Stops any running pulse before starting a new one, so re-enabling through
        // resetCollectable never leaves two scale loops fighting.
        StopAllCoroutines();
        StartCoroutine(idleAnimation());
    }

    public IEnumerator idleAnimation()
    {
        // The flag is read only between pulses, so clearing it stops the loop after the current
        // grow-and-shrink of about 0.7 seconds.
        while (playIdleAnimation)
        {
            float currentTime = 0.0f;
            float duration = 0.35f;
            while (currentTime <= duration)
            {
                currentTime += Time.deltaTime;
                // On the last frame currentTime / duration can pass 1, but Vector3.Lerp clamps t,
                // so the peak lands exactly 0.09 above startingScale in x and y.
                transform.localScale = Vector3.Lerp(startingScale, (startingScale + new Vector3(0.09f, 0.09f, 0.0f)), currentTime / duration);
                yield return new WaitForEndOfFrame();
            }
            currentTime = 0.0f;
            while (currentTime <= duration)
            {
                currentTime += Time.deltaTime;
                transform.localScale = Vector3.Lerp((startingScale + new Vector3(0.09f, 0.09f, 0.0f)), startingScale, currentTime / duration);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public IEnumerator collectAnimation()
    {
        AudioManager.playSoundEffect(AudioManager.collectiblePickupSFX);

        totalCollected++;
        // Unparented so that a moving parent does not carry the flight toward the counter along
        // with it.
        transform.parent = null;

        Vector3 initPos = transform.position;
        Vector3 initScale = transform.localScale;

        float elapsedTime = 0.0f;
        float duration = 0.3f;

        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;
            transform.position = Vector3.Lerp(initPos, targetWorldPosition, elapsedTime / duration);
            transform.localScale = Vector3.Lerp(initScale, Vector3.zero, elapsedTime / duration);
            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
        UICollectableCount.updateUI();
    }

    public void resetCollectable()
    {
        transform.parent = parent;
        transform.position = startingPosition;
        transform.localScale = startingScale;
        gameObject.SetActive(true);
    }
}
