using System;
using UnityEngine;

/// <summary>
/// The pins that point at the objects of the level's tasks.
/// </summary>
public class LevelTaskPingController : LocalSingletonBehaviour<LevelTaskPingController>
{
    /// <summary>
    /// Removes the object's task pin.
    /// </summary>
    public void DisablePin(BaseInObject obj)
    {
        throw new NotImplementedException("issue 3: hide the task pin shown over the object, if any");
    }
}
