/*
 * Shows "Attempt N" for the current level on the Text found in Awake. It fades the text in over
 * 0.25 s, holds it for 0.75 s, then fades it out over 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAttempts : MonoBehaviour 
{

	private Text levelAttemptsText;

	void Awake()
	{
		levelAttemptsText = GetComponent<Text>();
	}
	

 
    public void showCurrentAttempt()
    {
        levelAttemptsText.text = "Attempt " + GameStats.getAttempts(LevelControl.currentLevel);
        // Each call starts its own coroutine and stops none that are already running.
        StartCoroutine(fadeText());
    }
    
    IEnumerator fadeText()
	{
        
		// Fast fadeIn
        float elapsedTime = 0.0f;
		float duration = 0.25f;
        // The <= test keeps looping until elapsedTime passes 0.25, and Color.Lerp clamps, so the
        // last frame is fully white.
        while (elapsedTime <= duration)
		{
			elapsedTime += Time.deltaTime;
			levelAttemptsText.color = Color.Lerp(Color.clear, Color.white, elapsedTime / duration);
			
			yield return new WaitForEndOfFrame();
		}

		
		// Showing
		yield return new WaitForSeconds(0.75f);

		// Fast fadeOut
		elapsedTime = 0.0f;
		while (elapsedTime <= duration)
		{
			elapsedTime += Time.deltaTime;
			levelAttemptsText.color = Color.Lerp(Color.white, Color.clear, elapsedTime / duration);
			
			yield return new WaitForEndOfFrame();
		}
	}
}
