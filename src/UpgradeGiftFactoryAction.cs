/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_gift_factory03.
 */
using UnityEngine;

public class UpgradeGiftFactoryAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_gift_factory{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "gift_factory";
}
