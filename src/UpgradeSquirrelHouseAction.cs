/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_squirrel_house03.
 */
using UnityEngine;

public class UpgradeSquirrelHouseAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_squirrel_house{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "squirrel_house";
}
