/*
 * Each frame sets this object's y to followObj's y, keeping its own x and z.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public GameObject followObj;

    void Update()
    {
        transform.position = new Vector3(transform.position.x, followObj.transform.position.y,
            transform.position.z);
    }
}
