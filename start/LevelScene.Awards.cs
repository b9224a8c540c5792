using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's puzzle piece and the award panel's parts, as the level's scene file holds them.
/// </summary>
public partial class LevelScene : StartScene
{
    /// <summary>
    /// The level's puzzle piece on the map (it removes itself when the level's piece is taken or
    /// the edition is not the collector one) with the icon that flies to the level-state panel's
    /// indicator; the indicator and its effect; the award panel's icon.
    /// </summary>
    private void BuildPuzzle()
    {
        var flying = Template("flyingPuzzlePrefab", typeof(FlyingPuzzleUI));
        flying.AddComponent<RectTransform>();
        flying.AddComponent<Image>().sprite = new Sprite("puzzle_piece");
        var puzzle = MapObject(map, "puzzle", typeof(PuzzleObject), "puzzle", Cell(1, 5));
        Set(puzzle, "flyingPuzzlePrefab", flying.GetComponent<FlyingPuzzleUI>());
        Wire(puzzle);

        var levelState = canvas.GetComponent<GameGUIManager>().PanelLevelState;
        var corner = new Vector3(80f, Screen.height - 80f, 0f);
        var indicator = Child(levelState.gameObject, "PuzzleFoundedIndicator");
        indicator.AddComponent<Image>();
        levelState.PuzzleFoundedIndicator = indicator.AddComponent<RectTransform>();
        levelState.PuzzleFoundedIndicator.position = corner;
        levelState.PuzzleFoundedEffect = Child(levelState.gameObject, "PuzzleFoundedEffect", false).AddComponent<RectTransform>();
        levelState.PuzzleFoundedEffect.position = corner;

        // The award's icon shows with the panel.
        var award = LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelGameAward").GetComponent<PanelGameAward>();
        ((Image)Read(award, "icon")).gameObject.SetActive(true);
    }
}
