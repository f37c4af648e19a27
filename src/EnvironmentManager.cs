/*
 * Scrolls and spawns background objects grouped into pools, where each pool is the children of one
 * scene object. Start fills every pool's list from those children and starts one spawning
 * coroutine per pool. Update then moves every active object of every pool each frame, either while
 * gameplay runs or when the pool opts to move during pause. Non-continuous pools repeatedly
 * activate a random inactive child after a random delay. Continuous pools never activate anything
 * here and only move objects that are already active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundPool
{
    public GameObject pool;
    public float objectSpeed;
    public int minDelay;
    public int maxDelay;
    public int minStartDelay;
    public int maxStartDelay;
    public Vector3 direction;
    public bool continuousBackground;
    public bool movingOnGamePause;

    /// <summary>
    /// Filled once in createBackgroundLists, so children added to the pool object later are neither
    /// spawned nor moved.
    /// </summary>
    public List<GameObject> objectList { get; private set; }

    public BackgroundPool()
    {
        objectList = new List<GameObject>();
    }

    public IEnumerator startSpawning()
    {
        if (!continuousBackground)
        {
            // Random.Range with int arguments excludes the maximum. For example, minStartDelay 1
            // and maxStartDelay 4 waits 1, 2 or 3 whole seconds, and equal bounds give exactly
            // that value.
            float secondsDelayStart = Random.Range(minStartDelay, maxStartDelay);

            yield return new WaitForSeconds(secondsDelayStart);
            while (EnvironmentManager.backgroundSpawning)
            {
                float secondsDelayBetweenSpawns = Random.Range(minDelay, maxDelay);
                // The pool needs at least one child, because objectList[index] is read at once.
                int index = Random.Range(0, objectList.Count);

                int objectCount = 0;
                // Retries random picks while the chosen object is active. After objectList.Count
                // retries it logs and stops, leaving index on an active object, so the
                // SetActive(true) below changes nothing.
                while (objectList[index].activeSelf)
                {
                    if (objectCount == objectList.Count)
                    {
                        Debug.Log("All the objects from this pool are active. - Pool: " + pool.name);
                        break;
                    }

                    index = Random.Range(0, objectList.Count);
                    objectCount++;
                }
                
                objectList[index].SetActive(true);
                yield return new WaitForSeconds(secondsDelayBetweenSpawns);

                // Outside build index 1, the next spawn also waits frame by frame until
                // LevelControl.gameRunning is true.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1)
                {
                    while (!LevelControl.gameRunning)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }
    }
}

public class EnvironmentManager : MonoBehaviour
{
    public static bool backgroundSpawning = true;

    public BackgroundPool[] backgroundPools;

    void Start()
    {
        createBackgroundLists();
        startBackgroundSpawning();
    }

    void Update()
    {
        moveBackground();
    }

    void createBackgroundLists()
    {
        foreach (BackgroundPool bPool in backgroundPools)
        {
            // Iterating a Transform yields only its direct children, so nested grandchildren are
            // not pooled.
            foreach (Transform background in bPool.pool.transform)
            {
                bPool.objectList.Add(background.gameObject);
            }
        }
    }

    void startBackgroundSpawning()
    {
        foreach (BackgroundPool bPool in backgroundPools)
        {
            StartCoroutine(bPool.startSpawning());
        }
    }

    void moveBackground()
    {
        foreach (BackgroundPool bPool in backgroundPools)
        {
            // movingOnGamePause lets a pool keep scrolling while gameRunning is false.
            if (LevelControl.gameRunning || bPool.movingOnGamePause)
            {
                foreach (GameObject obj in bPool.objectList)
                {
                    if (obj.activeSelf)
                    {
                        // Translate moves in the object's local space. For example, speed 2 with
                        // direction (-1, 0, 0) at 60 fps moves about 0.033 units per frame, or 2
                        // units per second.
                        obj.transform.Translate(bPool.objectSpeed * bPool.direction * Time.deltaTime);
                    }
                }
            }
        }
    }

    public void resetBackground()
    {
    }
}
