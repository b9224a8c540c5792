/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_cocoa_trees03.
 */
using UnityEngine;

public class UpgradeCocoaTreesAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_cocoa_trees{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "cocoa_trees";
}
