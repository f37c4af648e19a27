using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shrinks and fades an obstacle when it passes the disabler placed near the left screen edge. A
/// triangle's collider is on a child, so the parent is the object that gets scaled.
/// </summary>
public class ObstacleAnimator : MonoBehaviour {

    // Reference to the obstacle sprite.
    private SpriteRenderer sprite;

    // Reference to the initial scale.
    private Vector3 initScale;

    // Reference wether the obstacle is a triangle or not.
    private bool triangle;

    // Awake is called when the script instance is being loaded.
    void Awake() {
        if (gameObject.CompareTag ("Triangle")) {
            triangle = true;
            initScale = transform.parent.localScale;
            sprite = transform.parent.GetComponent<SpriteRenderer> ();
        } else {
            triangle = false;
            initScale = transform.localScale;
            sprite = transform.GetComponent<SpriteRenderer> ();
        }
    }

    // The method OnTriggerEnter2D is called whenever a trigger hit the collider component.
    void OnTriggerEnter2D(Collider2D collider) {

        // Only while running, so obstacles are not shrunk during a pause or after death.
        if (collider.gameObject.CompareTag("ObstacleAnimatorDisable") && LevelControl.gameRunning) {
            if (triangle) {
                StartCoroutine (disableObstacle (transform.parent));
            } else {
                StartCoroutine (disableObstacle (transform));
            }
        } 
    }

    // The OnEnable method is used to set the obstacle scale back to normal, so we can animate to 0.
    void OnEnable() {

        // Restores full scale and alpha because a disabled obstacle may have been left at zero
        // scale.
        if (triangle) {
            transform.parent.localScale = initScale;
        } else {
            transform.localScale = initScale;
        }

        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1);
        
    }

    private IEnumerator enableObstacle(Transform t) {

        float elapsedTime = 0;
        float duration = 0.15f;

        // Time only advances while running, so a pause freezes the animation partway.
        while (elapsedTime <= duration) {
            if (LevelControl.gameRunning) {
                elapsedTime += Time.deltaTime;
                t.localScale = Vector3.Lerp (Vector3.zero, initScale, elapsedTime / duration);
                sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, Mathf.SmoothStep (0, 1, elapsedTime / duration));
            }

            yield return new WaitForEndOfFrame ();
        }
    }

    private IEnumerator disableObstacle(Transform t) {

        float elapsedTime = 0;
        float duration = 0.15f;

        while (elapsedTime <= duration) {
            if (LevelControl.gameRunning) {
                elapsedTime += Time.deltaTime;
                t.localScale = Vector3.Lerp (initScale, Vector3.zero, elapsedTime / duration);
                sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Lerp (1, 0, elapsedTime / duration));
            }

            yield return new WaitForEndOfFrame ();
        }
    }
}
