using System;
using UnityEngine;

/// <summary>
/// Tracks the level's tasks.
/// </summary>
public class LevelTaskController : LocalSingletonBehaviour<LevelTaskController>
{
    /// <summary>
    /// Adds count to the progress of the task with the key.
    /// </summary>
    public void UpdateTask(string taskKey, int count)
    {
        throw new NotImplementedException("issue 3: add count to the progress of the level task with this key and check the level's completion");
    }
}
