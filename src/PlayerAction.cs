using System.Collections.Generic;

/// <summary>
/// A config record of one action: what it costs and what it gives.
/// </summary>
public class PlayerAction
{
    /// <summary>
    /// The cost of the action.
    /// </summary>
    public List<Resource> NeedResources = new List<Resource>();

    /// <summary>
    /// The output of the action.
    /// </summary>
    public List<Resource> GiveResources = new List<Resource>();
}
