/*
 * At Start, adds a listener that plays the shared click sound to every assigned button, alongside
 * the listeners the button already has.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAddClickSound : MonoBehaviour 
{
	public Button[] buttons;

	// Use this for initialization
	void Start () 
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].onClick.AddListener(() => {AudioManager.playSoundEffect(AudioManager.buttonClickSFX);});
		}
	}
}
