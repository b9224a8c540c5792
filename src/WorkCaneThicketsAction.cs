/*
 * Work action for the cane thickets, keyed by the building's upgrade level and available only once
 * the thickets have grown.
 */
using System.Linq;
using UnityEngine;

public class WorkCaneThicketsAction : WorkBuildingAction
{
    public override string Key => $"act_work_cane_thickets{this.BuildingObject.Upgrade:00}";

    public override string ObjectName => "cane_thickets";

    public override string IconName => "work_sugarcane";

    public override bool Available
    {
        get
        {
            return (this.BuildingObject as CaneThicketsObject).Growed;
        }
    }

    /// <summary>
    /// Once grown, it still hides while the thickets' water action is visible; a
    /// BuyWaterCaneThicketsAction must be present in ObjectActions.
    /// </summary>
    public override bool Visible()
    {
        if (!(this.BuildingObject as CaneThicketsObject).Growed)
            return false;

        return !this.BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterCaneThicketsAction).Visible();
    }
}
