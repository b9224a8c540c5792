using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar over an object, with an icon and an icon over the bar.
/// </summary>
public class HudBar : MonoBehaviour
{
    [SerializeField] private Image fill;
    [SerializeField] private Image icon;
    [SerializeField] private Image overlayIcon;

    /// <summary>
    /// Fills the bar to value out of maxValue and shows the icons; a null sprite hides its icon.
    /// </summary>
    public void UpdateBar(Sprite icon, Sprite overlayIcon, float value, float maxValue)
    {
        if (fill != null)
        {
            fill.fillAmount = maxValue > 0f ? Math.Clamp(value / maxValue, 0f, 1f) : 0f;
        }
        SetIcon(this.icon, icon);
        SetIcon(this.overlayIcon, overlayIcon);
    }

    private static void SetIcon(Image image, Sprite sprite)
    {
        if (image != null)
        {
            image.sprite = sprite;
            image.gameObject.SetActive(sprite != null);
        }
    }
}
