/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_bubble_maker03.
 */
using UnityEngine;

public class UpgradeBubbleMakerAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_bubble_maker{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "bubble_maker";
}
