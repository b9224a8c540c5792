using System;
using UnityEngine;

/// <summary>
/// The award screen: it shows the info of the award under the pointer.
/// </summary>
public class AwardScreenManager : LocalSingletonBehaviour<AwardScreenManager>
{
    /// <summary>
    /// The icon of an award not reached yet (level 0).
    /// </summary>
    public Sprite DisabledAwardSprite;

    /// <summary>
    /// Shows the info of the hovered award.
    /// </summary>
    public void Show(AwardUI award)
    {
        throw new NotImplementedException("issue 6: show the info (title, level, progress) of the award");
    }

    public void Hide()
    {
        throw new NotImplementedException("issue 6: hide the award info");
    }
}
