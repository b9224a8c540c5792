using System;
using UnityEngine;

/// <summary>
/// Tracks the level tasks that ask for buildings.
/// </summary>
public class LevelTaskBuildingController : LocalSingletonBehaviour<LevelTaskBuildingController>
{
    /// <summary>
    /// Re-evaluates the building tasks against the buildings on the map.
    /// </summary>
    public void CheckBuildingTasks()
    {
        throw new NotImplementedException("issue 3: re-evaluate the level's building tasks (buildings of a type and level present on the map)");
    }
}
