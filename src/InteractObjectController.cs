using System;
using UnityEngine;

/// <summary>
/// The player's interaction with the map: the selected object and the actions clicked for it.
/// </summary>
public class InteractObjectController : LocalSingletonBehaviour<InteractObjectController>
{
    /// <summary>
    /// Raised when an object is selected, with null when the selection is cleared.
    /// </summary>
    public event Action<ISelectableObject> OnObjectSelected;

    /// <summary>
    /// Raised when an action button is clicked for an object.
    /// </summary>
    public event Action<BaseObjectAction, BaseInObject> OnActionClicked;

    /// <summary>
    /// The selected object, or null.
    /// </summary>
    public ISelectableObject SelectedObject { get; private set; }

    private GamePlayBlockItemUI voidItem;

    private void Start()
    {
        VoidHightlightChecker voidHightlightChecker = FindObjectOfType<VoidHightlightChecker>();
        if (voidHightlightChecker != null)
        {
            voidItem = voidHightlightChecker.GetComponent<GamePlayBlockItemUI>();
            voidItem.OnClick += OnClickVoid;
        }
    }

    private void OnDestroy()
    {
        if (voidItem != null)
        {
            voidItem.OnClick -= OnClickVoid;
        }
    }

    /// <summary>
    /// Selects the object: the old selection's highlight goes off, the new one's comes on (red
    /// when no path reaches it) and the action panel shows its actions. Null clears the selection.
    /// </summary>
    public void SelectObject(ISelectableObject obj)
    {
        if (Exists(SelectedObject))
        {
            SelectedObject.SetHighlight(false);
        }

        SelectedObject = obj;

        if (obj != null)
        {
            obj.SetHighlight(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.ShowActions(obj);
        OnObjectSelected?.Invoke(obj);
    }

    /// <summary>
    /// Carries out an action clicked for the selected object: one that needs no workers, or is
    /// handled without them, goes to the object itself, the others to the overseer. An action that
    /// cannot be afforded is refused.
    /// </summary>
    public void ClickAction(BaseObjectAction action)
    {
        var selected = SelectedObject;
        // The selected object may have gone since it was selected (cleared, replaced).
        if (!Exists(selected))
        {
            SelectObject(null);
            return;
        }

        if (!LocalSingletonBehaviour<GameManager>.I.RequiredResourcesExistMaxCharacters(action.NeedResources))
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_resources");
            return;
        }

        var selectedObject = selected as BaseInObject;
        OnActionClicked?.Invoke(action, selectedObject);

        if (!action.NeedWorkers || action.HandleActionNoWorkers)
        {
            selectedObject.HandleNoWorkersAction(action);
        }
        else
        {
            LocalSingletonBehaviour<OverseerController>.I.InteractWithObject(selectedObject, action);
        }

        // Only rebuilt when the action left the object selected and in place.
        if (ReferenceEquals(SelectedObject, selected) && Exists(selected))
        {
            LocalSingletonBehaviour<GameGUIManager>.I.ShowActions(selected);
        }
        else if (ReferenceEquals(SelectedObject, selected))
        {
            SelectObject(null);
        }
    }

    /// <summary>
    /// A click on empty ground (the UI item of the VoidHightlightChecker) deselects; while a
    /// tutorial blocks the item, it raises no click and the selection stays.
    /// </summary>
    private void OnClickVoid()
    {
        SelectObject(null);
    }

    /// <summary>
    /// Unity's null check: an object destroyed on the map counts as gone.
    /// </summary>
    private static bool Exists(ISelectableObject obj)
    {
        return (obj as UnityEngine.Object) != null;
    }
}
