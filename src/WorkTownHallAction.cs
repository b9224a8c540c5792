/*
 * Town hall work action keyed by the hall's level; NeedWorkers is false, HandleActionNoWorkers is
 * true, and its coin cost scales with the hall's worker count.
 */
using System.Collections.Generic;
using System.Linq;

public class WorkTownHallAction : WorkBuildingAction
{
    public override string Key => $"act_work_town_hall{BuildingObject.Upgrade:00}";
    public override string ObjectName => "town_hall";
    public override string IconName => "work_worker";

    public override bool NeedWorkers => false;

    public override bool HandleActionNoWorkers => true;

    public override List<Resource> NeedResources
    {
        get
        {
            // Expects the configured costs for this key to include a Coin entry. Its count is
            // multiplied by MaxWorkers + 1, so 10 coins with MaxWorkers 2 become 30.
            var resources = ObjectCopier.Clone(ConfigManager.Instance.GetPlayerAction(Key).NeedResources);
            resources.FirstOrDefault(x => x.Type == Resource.Types.Coin).Count *= ((BuildingObject as TownHallObject).MaxWorkers + 1);
            return resources;
        }
    }
}
