using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that shows the actions of the selected object as buttons.
/// </summary>
public class PanelActions : MonoBehaviour
{
    /// <summary>
    /// Raised after the panel has rebuilt its buttons.
    /// </summary>
    public event Action OnItemsUpdated;

    /// <summary>
    /// The button template: an Image for the icon, a TextMeshProUGUI child for the cost and a
    /// GamePlayBlockItemUI for the clicks.
    /// </summary>
    [SerializeField] private GameObject actionButtonPrefab;
    [SerializeField] private float buttonSpacing = 120f;

    private readonly List<(GameObject button, BaseObjectAction action)> buttons = new List<(GameObject button, BaseObjectAction action)>();

    /// <summary>
    /// The building place whose actions the panel shows for its building while the building is
    /// being rebuilt, or null.
    /// </summary>
    private BuildingPlace rebuildPlace;

    private bool itemsUpdated;

    /// <summary>
    /// OnItemsUpdated comes on the frame after a rebuild, once the new buttons have started and
    /// registered with GamePlayBlockController, so its listeners can look them up.
    /// </summary>
    private void Update()
    {
        if (itemsUpdated)
        {
            itemsUpdated = false;
            OnItemsUpdated?.Invoke();
        }
    }

    /// <summary>
    /// Shows a button for each visible action of the object. While a building is being rebuilt
    /// (its place's CancelRebuildAction has Rebuild on) the panel shows its place's actions
    /// instead: the other buildings and Back.
    /// </summary>
    public void Show(ISelectableObject obj)
    {
        ClearButtons();
        BuildingPlace place = GetRebuildPlace(obj);
        if (rebuildPlace != null && rebuildPlace != place)
        {
            EndRebuild();
        }
        rebuildPlace = place;
        gameObject.SetActive(true);

        List<BaseObjectAction> actions = place != null ? place.ObjectActions : obj.ObjectActions;
        foreach (BaseObjectAction action in actions.Where(a => a.Visible()))
        {
            AddButton(action);
        }
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].button.transform.localPosition = new Vector3((i - (buttons.Count - 1) / 2f) * buttonSpacing, 0f, 0f);
        }
        UpdateButtonStates();
        itemsUpdated = true;
    }

    public void Hide()
    {
        ClearButtons();
        EndRebuild();
        itemsUpdated = false;
        gameObject.SetActive(false);
    }

    private void AddButton(BaseObjectAction action)
    {
        GameObject button = Instantiate(actionButtonPrefab, transform);
        button.name = string.IsNullOrEmpty(action.Key) ? action.GetType().Name : action.Key;
        button.GetComponent<Image>().sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite(action.IconName);
        button.GetComponentInChildren<TextMeshProUGUI>().text = GetCostText(action.NeedResources);

        GamePlayBlockItemUI item = button.GetComponent<GamePlayBlockItemUI>();
        // Every button is a PanelActionButton, so a tutorial can lock them all and then free one
        // by its own type.
        item.Types.Clear();
        item.Types.Add(GamePlayBlockItemUITypes.PanelActionButton);
        GamePlayBlockItemUITypes type = GetButtonType(action);
        if (type != GamePlayBlockItemUITypes.PanelActionButton)
        {
            item.Types.Add(type);
        }
        // A click on a button the player cannot afford goes on too: ClickAction refuses it.
        item.OnClick += () => LocalSingletonBehaviour<InteractObjectController>.I.ClickAction(action);

        buttons.Add((button, action));
    }

    /// <summary>
    /// The buttons go at once, so GamePlayBlockController never hands out a button of the old
    /// panel. The last goes first: the controller's set then lists the new buttons, which take
    /// the freed entries, in their own order, and a tutorial takes the first it lists.
    /// </summary>
    private void ClearButtons()
    {
        for (int i = buttons.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(buttons[i].button);
        }
        buttons.Clear();
    }

    /// <summary>
    /// The tutorials look up the button that orders the object's work by PanelActionWorkButton:
    /// harvesting, buying water, hiring, building, producing, selling, clearing and repairing.
    /// BreakBuildingAction starts the rebuild, and CancelRebuildAction goes back from it.
    /// </summary>
    private static GamePlayBlockItemUITypes GetButtonType(BaseObjectAction action)
    {
        if (action is UpgradeBuildingAction)
        {
            return GamePlayBlockItemUITypes.PanelActionUpgradeButton;
        }
        if (action is BreakBuildingAction)
        {
            return GamePlayBlockItemUITypes.PanelActionRebuildButton;
        }
        if (action is CancelRebuildAction)
        {
            return GamePlayBlockItemUITypes.PanelActionBackButton;
        }
        if (action is CancelFullStorageAction)
        {
            return GamePlayBlockItemUITypes.PanelActionButton;
        }
        return GamePlayBlockItemUITypes.PanelActionWorkButton;
    }

    /// <summary>
    /// For example "Coin 10, Worker 1".
    /// </summary>
    private static string GetCostText(List<Resource> resources)
    {
        return string.Join(", ", resources.Select(r => $"{r.Type} {r.Count}"));
    }

    private static bool CanAfford(BaseObjectAction action)
    {
        return LocalSingletonBehaviour<GameManager>.I.RequiredResourcesExistMaxCharacters(action.NeedResources);
    }

    /// <summary>
    /// A button the player cannot afford shows grey; GameGUIManager calls it on each stock change.
    /// </summary>
    public void UpdateButtonStates()
    {
        foreach ((GameObject button, BaseObjectAction action) in buttons)
        {
            button.GetComponent<Image>().color = CanAfford(action) ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// The place of the building whose rebuild is on, or null.
    /// </summary>
    private static BuildingPlace GetRebuildPlace(ISelectableObject obj)
    {
        BuildingObject building = obj as BuildingObject;
        if (building == null || building.BuildingObjectController == null || building.BuildingObjectController.BuildingPlace == null)
        {
            return null;
        }
        BuildingPlace place = building.BuildingObjectController.BuildingPlace;
        return place.ObjectActions.OfType<CancelRebuildAction>().Any(a => a.Rebuild) ? place : null;
    }

    /// <summary>
    /// Leaving the rebuilding building's panel in any way ends its rebuild.
    /// </summary>
    private void EndRebuild()
    {
        if (rebuildPlace != null)
        {
            rebuildPlace.BuildingObjectController.SetRebuild(false);
            rebuildPlace = null;
        }
    }
}
