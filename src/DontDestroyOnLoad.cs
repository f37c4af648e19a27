using UnityEngine;

/// <summary>
/// Keeps the root of its object, the GameManager prefab, across scene loads, so GameManager's
/// scene callback, the music and the ad pacing carry on from scene to scene.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

	void Awake () {
		DontDestroyOnLoad (transform.root.gameObject);
	}
}
