/*
 * Fades every listed image from transparent to opaque white over one second after fadeMenu starts
 * the coroutine. All images share one color on each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FadeOutMenu : MonoBehaviour 
{

	public List<Image> images;
	public int indexRemoveImageForIOS = 2;
	
	void Awake()
	{
		
	}

	public void fadeMenu()
	{
		StartCoroutine(fadeOutImages());
    }

	IEnumerator fadeOutImages()
	{
		float elapsedTime = 0.0f;
		float duration = 1.0f;

		while (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			for (int i = 0; i < images.Count; i++)
			{
				// Color.Lerp clamps t, so a last frame whose elapsedTime passes duration still
				// ends on white.
				images[i].color = Color.Lerp(Color.clear, Color.white, elapsedTime / duration);
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
}
