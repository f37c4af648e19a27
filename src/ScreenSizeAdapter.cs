/*
 * Scales the background sprite's width to the main orthographic camera's visible width and keeps
 * the vertical scale at 1. For example, a size of 5 on a 1080x1920 screen gives a width of 5.625.
 */
using UnityEngine;

public class ScreenSizeAdapter : MonoBehaviour {

	public GameObject bgImage;
	
	void Awake()
	{
		float spriteWidth = bgImage.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		
		float cameraHeight = (float)(Camera.main.orthographicSize * 2.0);
		float cameraWidth = cameraHeight / Screen.height * Screen.width;
		
		bgImage.transform.localScale = new Vector2(cameraWidth / spriteWidth, 1);
	}

	
}
