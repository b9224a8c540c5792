using System;
using UnityEngine;

/// <summary>
/// The level-state panel; it shows, among the level's state, whether the level's puzzle piece was
/// found.
/// </summary>
public class PanelLevelState : MonoBehaviour
{
    /// <summary>
    /// The indicator a found puzzle piece flies to.
    /// </summary>
    public RectTransform PuzzleFoundedIndicator;

    /// <summary>
    /// The effect shown when a flying puzzle piece reaches the indicator.
    /// </summary>
    public RectTransform PuzzleFoundedEffect;

    public void UpdatePuzzleFoundedIndicator()
    {
        throw new NotImplementedException("issue 6: show the indicator as found when the level's puzzle piece is picked (PuzzleManager.GetPuzzleStatus of the level)");
    }
}
