using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's collectable count text. Static, so LevelControl and CollectablePickup can refresh it
/// without a reference; the text of the loaded level is found in Awake.
/// </summary>
public class UICollectableCount : MonoBehaviour
{
    static Text collectableCountText;

    void Awake()
    {
        collectableCountText = GetComponent<Text>();
    }

    public static void updateUI()
    {
        collectableCountText.text = string.Empty + CollectablePickup.totalCollected;
    }
}
