using System.Linq;
using RENDATIA;
using UnityEngine;

/// <summary>
/// The player's awards: their progress, and their levels against the thresholds of AwardTargets.
/// </summary>
public class AwardHandler : GlobalSingletonBehaviour<AwardHandler>
{
    /// <summary>
    /// Adds count to the saved progress of the award with the key, e.g. "award_puzzle". Crossing the
    /// next threshold of AwardTargets raises the award's level and shows PanelGameAward once.
    /// </summary>
    public void UpdateAward(string awardKey, int count)
    {
        var targets = AwardTargets.GetTargets(awardKey);
        if (targets == null)
        {
            return;
        }
        var userData = GlobalSingletonBehaviour<UserData>.I;
        int progress = userData.GetAwardProgress(awardKey) + count;
        int oldLevel = userData.GetAwardLevel(awardKey);
        int level = Mathf.Max(oldLevel, targets.Count(target => progress >= target));
        userData.SetAward(awardKey, progress, level);
        if (level > oldLevel)
        {
            var windows = LocalSingletonBehaviour<RENDATIA_WindowManager>.I;
            windows.GetWindow("PanelGameAward").GetComponent<PanelGameAward>().Init(
                $"New award: {awardKey}, level {level}", GlobalSingletonBehaviour<ResourceManager>.I.GetAwardIcon($"{awardKey}_{level}"));
            windows.OpenWindow(moveOption: "PanelGameAward");
        }
    }
}
