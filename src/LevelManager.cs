using UnityEngine;

public class LevelManager : MonoBehaviour
{
    // The speed of the level.
    public static float levelSpeed = 13f;

    // The list of obstacles in the level.
    public Obstacle[] obstacles; 
    /// <summary>
    /// Index of the newest obstacle made active; obstacles are activated strictly in array order.
    /// </summary>
    private int currentObstacleIndex; 

    // Start is called just before any of the Update methods is called the first time.
    void Start()
    {
        currentObstacleIndex = 0;
        // Starts from 1 so only the first obstacle is active when a level begins.
        for (int i = 1; i < obstacles.Length; i++) {
            obstacles [i].gameObject.SetActive (false);
        }
    }

    // The nextObstacle method is called whenever we reach a obstacleActivatorResetor in the level.
    // The expected behavior is that we first, disable the current obstacle and then go by the list of obstacles,
    // activating them one by one.
    public void nextObstacle() {

        currentObstacleIndex++;

        // Past the last obstacle, further activator hits are ignored.
        if (currentObstacleIndex < obstacles.Length) {
            obstacles [currentObstacleIndex].gameObject.SetActive (true);
        }
    }

    // The resetLevel method is called whenever we want to reset a obstacle, placing it back in the beginning of the
    // level.
    public void resetLevel() {
        // resetObstacle deactivates every obstacle, so the first one has to be re-enabled
        // afterwards. An empty array would throw on index 0.
        for (int i = 0; i < obstacles.Length; i++) {
            obstacles [i].resetObstacle ();
        }

        currentObstacleIndex = 0;
        obstacles [currentObstacleIndex].gameObject.SetActive (true);
    }
}
