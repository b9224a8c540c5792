using System;
using UnityEngine;

/// <summary>
/// The player's awards: their progress, and their levels against the thresholds of AwardTargets.
/// </summary>
public class AwardHandler : GlobalSingletonBehaviour<AwardHandler>
{
    /// <summary>
    /// Adds count to the progress of the award with the key, e.g. "award_puzzle".
    /// </summary>
    public void UpdateAward(string awardKey, int count)
    {
        throw new NotImplementedException("issue 6: add count to the saved progress of the award; when a threshold of AwardTargets is crossed, raise the award's level and show PanelGameAward");
    }
}
