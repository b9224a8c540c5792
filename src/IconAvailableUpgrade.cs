using TMPro;
using UnityEngine;

/// <summary>
/// The icon over a building that tells its level and whether an upgrade is affordable.
/// </summary>
public class IconAvailableUpgrade : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private GameObject availableIcon;
    [SerializeField] private GameObject unavailableIcon;

    /// <summary>
    /// The building's current level, shown as text.
    /// </summary>
    public int LevelUpgrade
    {
        set
        {
            if (levelText != null)
            {
                levelText.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// Whether the player can afford the upgrade; it switches between the two icons.
    /// </summary>
    public bool IsAvailable
    {
        set
        {
            if (availableIcon != null)
            {
                availableIcon.SetActive(value);
            }
            if (unavailableIcon != null)
            {
                unavailableIcon.SetActive(!value);
            }
        }
    }
}
