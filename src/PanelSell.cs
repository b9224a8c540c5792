using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sell window of the trading post.
/// </summary>
public class PanelSell : MonoBehaviour
{
    /// <summary>
    /// Raised with the resources to sell when the sale is confirmed.
    /// </summary>
    public event Action<List<Resource>> OnSold;

    /// <summary>
    /// Raised when the panel is closed without selling.
    /// </summary>
    public event Action OnAbort;

    /// <summary>
    /// Fills the panel with the resources that can be sold, in the given number of cells, each
    /// holding up to capacity units.
    /// </summary>
    public void Init(List<Resource> resources, int cells, int capacity)
    {
        throw new NotImplementedException("issue 4: fill the sell slots (cells, capacity) from the resources and reset the sold sum");
    }
}
