using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on the Main Menu's LevelScripts object. Once ads are removed, the Remove Ads button goes
/// and the other buttons of its row are spread evenly over the row again.
/// </summary>
public class UIMainMenuButtonPlacer : MonoBehaviour
{
    public Button removeAds;
    // The buttons of the row, left to right, the Remove Ads button among them.
    public Button[] rowButtons;
    // The screen x of the row's left and right ends.
    public float rowStart, rowEnd;

    void Start()
    {
        // Purchaser stores 1 once the remove-ads purchase is processed.
        if (PlayerPrefs.GetInt("Buttons-NoAds") == 1)
        {
            removeAdsButton();
            resetButtons();
        }
    }

    public void removeAdsButton()
    {
        removeAds.gameObject.SetActive(false);
    }

    public void resetButtons()
    {
        List<Button> visible = new List<Button>();
        for (int i = 0; i < rowButtons.Length; i++)
        {
            if (rowButtons[i].gameObject.activeSelf)
                visible.Add(rowButtons[i]);
        }

        // Each visible button takes the middle of an equal share of the row.
        float share = (rowEnd - rowStart) / visible.Count;
        for (int i = 0; i < visible.Count; i++)
        {
            Vector3 position = visible[i].transform.position;
            visible[i].transform.position = new Vector3(rowStart + share * (i + 0.5f), position.y, position.z);
        }
    }
}
