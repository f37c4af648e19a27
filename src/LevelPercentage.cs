using UnityEngine;
using UnityEngine.UI;

public class LevelPercentage : MonoBehaviour
{
    // The percentage text that will show in the UI.
    public Text percentageText;

    // The lecel percentage value.
    public static float percentage = 0f;

    // The references used to calculate the level distance.
    private GameObject levelEnd;
    /// <summary>
    /// A marker moved left at level speed; its distance from this object measures the remaining
    /// distance until the end is close.
    /// </summary>
    private Transform levelPercentageTarget;
    private Vector3 levelEndInitialPosition;
    private GameObject[] obstacleEnds;
    private float levelDistance;
    public GameObject obstacleActivator;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        obstacleEnds = GameObject.FindGameObjectsWithTag("ObstacleEnd");
        levelEnd = GameObject.FindGameObjectWithTag("LevelEnd");
        levelPercentageTarget = GameObject.FindGameObjectWithTag ("LevelPercentageTarget").transform;
    }

    // Start is called just before any of the Update methods is called the first time.
    void Start()
    {
        percentage = 0;
        levelEndInitialPosition = levelPercentageTarget.position;
        levelDistance = 0;
        for (int i = 0; i < obstacleEnds.Length; i++) {
            levelDistance += Vector2.Distance(transform.position, obstacleEnds[i].transform.position);
        }

        levelDistance += Vector2.Distance (transform.position, levelEnd.transform.position);
        // Subtracts the activator offset once per obstacle end.
        levelDistance -= (obstacleEnds.Length * Vector2.Distance(transform.position, obstacleActivator.transform.position));

        levelPercentageTarget.position = new Vector2(levelDistance, 0);
    }

    // Update is called once per frame.
    void Update()
    {
        if (LevelControl.gameRunning) {
            levelPercentageTarget.Translate (LevelManager.levelSpeed * Vector2.left * Time.deltaTime);

            float remainingDist;
            // Above 92 the distance is measured to the real level end instead of the marker, so
            // small drift in the marker cannot hold the percentage short near the end.
            if (percentage > 92) {
                remainingDist = Vector2.Distance (transform.position, levelEnd.transform.position);
            } else {
                remainingDist = Vector2.Distance (transform.position, levelPercentageTarget.position);
            }

            // With levelDistance 200 and 50 remaining: (1 - 50/200) * 100 = 75.
            percentage = (1 - remainingDist / levelDistance) * 100;

            // Snaps to 100 above 99.1 and never goes below 0.
            if (percentage > 99.1f) {
                percentage = 100;
            } else if (percentage < 0) {
                percentage = 0;
            }

            percentageText.text = Mathf.Round (percentage).ToString() + " %";
        }
    }

    // The resetLevelPercentage will simply reset all the variables used to calculate the percentage, handles the case when
    // a new level is to be generated.
    public void resetLevelPercentage() {
        levelDistance = 0;
        levelPercentageTarget.position = this.levelEndInitialPosition;
        for (int i = 0; i < obstacleEnds.Length; i++)
        {
            this.levelDistance += Vector2.Distance(transform.position, obstacleEnds[i].transform.position);
        }

        levelDistance += Vector2.Distance(transform.position, levelEnd.transform.position);
        // Subtracts the activator offset once per obstacle end, as Start does.
        this.levelDistance -= (obstacleEnds.Length * Vector2.Distance(transform.position, obstacleActivator.transform.position));

        levelPercentageTarget.position = new Vector2(levelDistance, 0);

        percentage = 0;
    }
}
