/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_apple_orchard03.
 */
using UnityEngine;

public class UpgradeAppleOrchardAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_apple_orchard{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "apple_orchard";
}
