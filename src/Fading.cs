using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the full-screen black overlay of the GameManager prefab. BeginFade (1, speed) darkens it
/// towards opaque and BeginFade (-1, speed) clears it, at speed alpha per second.
/// </summary>
public class Fading : MonoBehaviour {

	public Image overlay;

	int fadeDirection;
	float fadeSpeed;

	public void BeginFade (int direction, float speed) {
		fadeDirection = direction;
		fadeSpeed = speed;
	}

	void Update () {
		// Clamped, so the overlay rests at opaque or clear until the next BeginFade.
		Color color = overlay.color;
		color.a = Mathf.Clamp01 (color.a + fadeDirection * fadeSpeed * Time.deltaTime);
		overlay.color = color;
	}
}
