/*
 * Work action for the apple orchard, keyed by the building's upgrade level and available only once
 * the orchard has grown.
 */
using System.Linq;
using UnityEngine;

public class WorkAppleOrchardAction : WorkBuildingAction
{
    public override string Key => $"act_work_apple_orchard{this.BuildingObject.Upgrade:00}";

    public override string ObjectName => "apple_orchard";

    public override string IconName => "work_apples";

    public override bool Available
    {
        get
        {
            return (this.BuildingObject as AppleOrchardObject).Growed;
        }
    }

    /// <summary>
    /// Once grown, it still hides while the orchard's water action is visible; a
    /// BuyWaterAppleOrchardAction must be present in ObjectActions.
    /// </summary>
    public override bool Visible()
    {
        if (!(this.BuildingObject as AppleOrchardObject).Growed)
            return false;

        return !this.BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterAppleOrchardAction).Visible();
    }
}
