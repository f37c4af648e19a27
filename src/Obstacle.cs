using UnityEngine;

// The Obstacle class simply describes how an object is going to move to
// simulate a level.
public class Obstacle : MonoBehaviour {

    // Variables that hold the object's position.
    private Vector3 initialPosition;
    /// <summary>
    /// Working copy of the position; only x changes while the level runs.
    /// </summary>
    private Vector3 pos;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        initialPosition = transform.position;
        pos = transform.position;
    }

    // Update is called once per frame.
    void Update () 
    {
        if (LevelControl.gameRunning) {
            // Moves left at the shared level speed; obstacles do not move while gameRunning is
            // false, including during pause and death.
            float travelDistance = Time.deltaTime * LevelManager.levelSpeed;

            pos.x -= travelDistance;
            transform.position = pos;
        }
    }

    /// <summary>
    /// Leaves the obstacle inactive; LevelManager re-enables obstacles in order.
    /// </summary>
    public void resetObstacle() {
        gameObject.SetActive (false);

        transform.position = initialPosition;

        pos = initialPosition;
    }
}
