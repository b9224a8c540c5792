using System;
using UnityEngine;

/// <summary>
/// The panel that shows the actions of the selected object as buttons.
/// </summary>
public class PanelActions : MonoBehaviour
{
    /// <summary>
    /// Raised after the panel has rebuilt its buttons.
    /// </summary>
    public event Action OnItemsUpdated;
}
