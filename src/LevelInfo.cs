using UnityEngine;

/// <summary>
/// Holds references to the objects that make up a level.
/// </summary>
public class LevelInfo : MonoBehaviour {

    // The reference to the complete level objects.
    public GameObject[] levelObjectReferences; 
}
