using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the level's count tasks (goods produced, obstacles cleared) and whether the level is
/// complete.
/// </summary>
public class LevelTaskController : LocalSingletonBehaviour<LevelTaskController>
{
    /// <summary>
    /// The level's count tasks, e.g. Key "act_produce_bread" with Target 5.
    /// </summary>
    public List<LevelTask> Tasks = new List<LevelTask>();

    /// <summary>
    /// True once every count task and every building task is done.
    /// </summary>
    public bool LevelCompleted { get; private set; }

    /// <summary>
    /// Starts the level's count tasks from zero.
    /// </summary>
    public void SetTasks(List<LevelTask> tasks)
    {
        Tasks = new List<LevelTask>();
        foreach (LevelTask task in tasks)
        {
            Tasks.Add(new LevelTask { Key = task.Key, Target = task.Target });
        }
        LevelCompleted = false;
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
        CheckLevelCompletion();
    }

    /// <summary>
    /// Marks the level complete when all of its tasks are done.
    /// </summary>
    public void CheckLevelCompletion()
    {
        LevelCompleted = Tasks.TrueForAll(x => x.Done) && LocalSingletonBehaviour<LevelTaskBuildingController>.I.AllTasksDone;
    }
}
