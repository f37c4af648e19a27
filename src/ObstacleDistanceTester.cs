/*
 * Spawns two runs of test obstacles under levelParent at evenly stepped offsets. The first run
 * places obstaclesNumber copies of the first obstacle, starting one step from the parent's x. The
 * second run continues from the same x and accumulated y with its own step. Because its loop bound
 * is inclusive, it places obstaclesNumber + 1 copies, e.g. 3 then 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObstacleDistanceTester : MonoBehaviour
{
    public GameObject levelParent;
    public GameObject firstTestObstacle;
    public GameObject secondTestObstacle;
    public Vector3 firstObstacleDistance;
    public Vector3 secondObstacleDistance;
    public int obstaclesNumber;
    private float xDistance;
    private float yDistance;

    void Start()
    {
        xDistance = levelParent.transform.position.x + firstObstacleDistance.x;
        for (int i = 0; i < obstaclesNumber; i++)
        {
            GameObject go = Instantiate(firstTestObstacle);
            go.transform.parent = levelParent.transform;
            // yDistance starts at 0, so the first copy keeps its instantiated height and later
            // copies rise by the accumulated step.
            go.transform.position = new Vector3(xDistance, go.transform.position.y + yDistance,
                go.transform.position.z);
            xDistance = xDistance + firstObstacleDistance.x;
            yDistance = yDistance + firstObstacleDistance.y;
        }

        for (int i = obstaclesNumber; i <= obstaclesNumber * 2; i++)
        {
            GameObject go = Instantiate(secondTestObstacle);
            go.transform.parent = levelParent.transform;
            go.transform.position = new Vector3(xDistance, go.transform.position.y + yDistance,
                go.transform.position.z);
            xDistance = xDistance + secondObstacleDistance.x;
            yDistance = yDistance + secondObstacleDistance.y;
        }
    }
}
