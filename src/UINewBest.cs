using System.Collections;
using UnityEngine;

/// <summary>
/// Lives on the object tagged "UINewBest" and shows the new best display for a moment when a run
/// beats the stored completion.
/// </summary>
public class UINewBest : MonoBehaviour
{
    public GameObject newBestDisplay;
    public float displayDuration = 2f;

    public void showNewBest()
    {
        StartCoroutine(showDisplay());
    }

    IEnumerator showDisplay()
    {
        newBestDisplay.SetActive(true);
        yield return new WaitForSeconds(displayDuration);
        newBestDisplay.SetActive(false);
    }
}
