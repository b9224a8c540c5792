using System.Collections.Generic;

/// <summary>
/// A config record of one action: what it costs, what it gives and how long its work lasts.
/// </summary>
public class PlayerAction
{
    /// <summary>
    /// The cost of the action; a Worker entry is the crew size.
    /// </summary>
    public List<Resource> NeedResources = new List<Resource>();

    /// <summary>
    /// The output of the action.
    /// </summary>
    public List<Resource> GiveResources = new List<Resource>();

    /// <summary>
    /// The work time in seconds.
    /// </summary>
    public float Duration;
}
