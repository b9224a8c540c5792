using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level-state panel; it shows, among the level's state, whether the level's puzzle piece was
/// found.
/// </summary>
public class PanelLevelState : MonoBehaviour
{
    /// <summary>
    /// The indicator a found puzzle piece flies to; its Image shows whether the piece was found.
    /// </summary>
    public RectTransform PuzzleFoundedIndicator;

    /// <summary>
    /// The effect shown when a flying puzzle piece reaches the indicator.
    /// </summary>
    public RectTransform PuzzleFoundedEffect;

    [SerializeField] private Sprite puzzleFoundedSprite;
    [SerializeField] private Sprite puzzleNotFoundedSprite;

    private void Start()
    {
        UpdatePuzzleFoundedIndicator();
    }

    /// <summary>
    /// Shows the indicator as found when the level's puzzle piece is picked; there is no indicator
    /// outside the collector edition.
    /// </summary>
    public void UpdatePuzzleFoundedIndicator()
    {
        PuzzleFoundedIndicator.gameObject.SetActive(GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector);
        bool found = LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber);
        PuzzleFoundedIndicator.GetComponent<Image>().sprite = found ? puzzleFoundedSprite : puzzleNotFoundedSprite;
    }
}
