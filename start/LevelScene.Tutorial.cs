using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's tutorial in the scene, as the Unity scene holds it.
/// </summary>
public partial class LevelScene
{
    /// <summary>
    /// The tutorial of the level (Tutorial01 for level 1), which GameManager launches once the
    /// level has started, with what it shows: the arrow over the map (copied onto the world
    /// canvas), the arrow and the hint on the screen, and two layers of the canvas, one for the
    /// hints on the screen and one over the windows for the hints in a panel and the UI arrows.
    /// </summary>
    private void BuildTutorial()
    {
        var type = typeof(BaseTutorial).Assembly.GetType($"Tutorial{Level:00}");
        if (type == null)
        {
            return;
        }

        var arrow = Child(prefabs, "Arrow");
        arrow.AddComponent<SpriteRenderer>().sprite = new Sprite("tutorial_arrow");
        var arrowUI = Child(prefabs, "ArrowUI");
        var arrowRect = arrowUI.AddComponent<RectTransform>();
        arrowUI.AddComponent<Image>().sprite = new Sprite("tutorial_arrow");
        TextMeshProUGUI hint = Text(prefabs, "Hint");

        var hints = Child(canvas, "Hints").AddComponent<RectTransform>();
        var overlay = Child(canvas, "HintsOverWindows").AddComponent<RectTransform>();

        var tutorial = new GameObject("Tutorial").AddComponent(type);
        Set(tutorial, "arrowPrefab", arrow);
        Set(tutorial, "arrowUIPrefab", arrowRect);
        Set(tutorial, "hintPrefab", hint);
        Set(tutorial, "hintsRoot", hints);
        Set(tutorial, "overlayRoot", overlay);
    }

    /// <summary>
    /// The map objects and UI controls that GamePlayBlockController blocks now (their clicks do
    /// nothing), for the text screen.
    /// </summary>
    private static string BlockedByTutorial()
    {
        var block = LocalSingletonBehaviour<GamePlayBlockController>.I;
        var all = block.GetAllObjects();
        var objects = all.Where(block.ObjectBlocked).Select(o => o.name).ToList();
        var free = all.Where(o => !block.ObjectBlocked(o)).Select(o => o.name).ToList();
        var ui = block.GetAllUI().Where(x => x.Blocked).Select(x => x.name).Distinct().ToList();
        return "objects: " + (objects.Count == 0 ? "none" : free.Count == 0 ? "all" : objects.Count > free.Count ? "all but " + string.Join(", ", free) : string.Join(", ", objects))
            + "; UI: " + (ui.Count == 0 ? "none" : string.Join(", ", ui));
    }
}
