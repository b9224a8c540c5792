using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the level tasks that ask for buildings: a building of a type at a level.
/// </summary>
public class LevelTaskBuildingController : LocalSingletonBehaviour<LevelTaskBuildingController>
{
    /// <summary>
    /// Key is the building's ObjectName, Target the level to reach and Count the highest level of
    /// such a building on the map.
    /// </summary>
    public List<LevelTask> Tasks = new List<LevelTask>();

    public void SetTasks(List<LevelTask> tasks)
    {
        Tasks = ObjectCopier.Clone(tasks);
    }

    /// <summary>
    /// Re-evaluates the building tasks against the buildings on the map.
    /// </summary>
    public void CheckBuildingTasks()
    {
        foreach (LevelTask task in Tasks)
        {
            int level = 0;
            foreach (BuildingObjectController controller in LocalSingletonBehaviour<GameManager>.I.BuildingObjectControllersObjects)
            {
                BuildingObject building = controller.BaseBuildingObject;
                if (building != null && building.ObjectName == task.Key)
                {
                    level = Mathf.Max(level, building.Upgrade);
                }
            }
            task.Count = level;
        }
    }
}
