/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_cane_thickets03.
 */
using UnityEngine;

public class UpgradeCaneThicketsAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_cane_thickets{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "cane_thickets";
}
