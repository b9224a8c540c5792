using System;
using UnityEngine;

/// <summary>
/// The level's UI: the object-actions panel, the level-state panel and the progress shown for
/// the objects.
/// </summary>
public class GameGUIManager : LocalSingletonBehaviour<GameGUIManager>
{
    /// <summary>
    /// The panel with the actions of the selected object.
    /// </summary>
    public PanelActions PanelActions;

    public PanelLevelState PanelLevelState;

    /// <summary>
    /// Refreshes the progress UI of the object.
    /// </summary>
    public void DoObjectProgress(BaseInObject obj)
    {
        throw new NotImplementedException("issue 3: refresh the progress shown for the object (its task progress) in the actions panel when it is the selected one");
    }
}
