/*
 * Work action for the cocoa trees, keyed by the building's upgrade level and available only once
 * the trees have grown.
 */
using System.Linq;
using UnityEngine;

public class WorkCocoaTreesAction : WorkBuildingAction
{
    public override string Key => $"act_work_cocoa_trees{this.BuildingObject.Upgrade:00}";

    public override string ObjectName => "cocoa_trees";

    public override string IconName => "work_cocoabeans";

    public override bool Available
    {
        get
        {
            return (this.BuildingObject as CocoaTreesObject).Growed;
        }
    }

    /// <summary>
    /// Once grown, it still hides while the trees' water action is visible; a
    /// BuyWaterCocoaTreesAction must be present in ObjectActions.
    /// </summary>
    public override bool Visible()
    {
        if (!(this.BuildingObject as CocoaTreesObject).Growed)
            return false;

        return !this.BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterCocoaTreesAction).Visible();
    }
}
