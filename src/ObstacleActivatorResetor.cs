using UnityEngine;

public class ObstacleActivatorResetor : MonoBehaviour {

    // The reference to the level manager present in the scene.
    public LevelManager levelManager; 

    // Mark this flag as true if we want this object to be a resetor, otherwise it will be an activator.
    public bool resetor; 

    // The method OnTriggerEnter is called whenever we enter or touch a trigger collider
    // In this case, when the player reaches the first location where obstacles touch or
    // otherwise reach the size limit, we have to either deactivate the obstacle so we
    // can the orignal/initial position to generate the level (Resetor) or active the next
    // obstacle present in the level.
    void OnTriggerEnter2D(Collider2D collision) {
        // Only obstacle ends react. A resetor hides the whole obstacle (the end's parent); an
        // activator makes the next one active.
        if (collision.gameObject.CompareTag ("ObstacleEnd")) {

            if (resetor) {
                collision.transform.parent.gameObject.SetActive(false);
            } else {
                // Activate next obstacle.
                levelManager.nextObstacle ();
            }
        }
    }
}
