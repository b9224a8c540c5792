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
}
