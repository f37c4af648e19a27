/*
 * Recycles scrolling background objects that enter this trigger by moving them to resetToPositionX
 * and keeping their y and z.
 */
using UnityEngine;

public class BackgroundGarbageCollector : MonoBehaviour
{
    public float resetToPositionX;

    private void OnTriggerEnter2D(Collider2D collision)
    {
	    // Tagged buildings are also deactivated, so they stay hidden until something reactivates
	    // them, while ContinuousBackgroundObject ones stay active and keep scrolling.
	    if (collision.transform.CompareTag("BackgroundObject")) //For buildings
        {
            collision.gameObject.SetActive(false);
            collision.transform.position = new Vector3(resetToPositionX, collision.transform.position.y, collision.transform.position.z);
        }
        else if (collision.transform.CompareTag("ContinuousBackgroundObject")) //Mostly for the Clouds
        {
            collision.transform.position = new Vector3(resetToPositionX, collision.transform.position.y, collision.transform.position.z);
        }
    }
}
