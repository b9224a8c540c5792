using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the level's count tasks (goods produced, obstacles cleared).
/// </summary>
public class LevelTaskController : LocalSingletonBehaviour<LevelTaskController>
{
    /// <summary>
    /// The level's count tasks, e.g. Key "act_produce_bread" with Target 5.
    /// </summary>
    public List<LevelTask> Tasks = new List<LevelTask>();

    /// <summary>
    /// Starts the level's count tasks from zero.
    /// </summary>
    public void SetTasks(List<LevelTask> tasks)
    {
        Tasks = ObjectCopier.Clone(tasks);
    }

    /// <summary>
    /// Adds count to the progress of the task with the key.
    /// </summary>
    public void UpdateTask(string taskKey, int count)
    {
        foreach (LevelTask task in Tasks)
        {
            if (task.Key == taskKey)
            {
                task.Count = Mathf.Min(task.Count + count, task.Target);
            }
        }
    }
}
