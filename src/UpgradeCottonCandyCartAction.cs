/*
 * Upgrade action keyed to the next level: Upgrade 2 gives act_build_cotton_candy_cart03.
 */
using UnityEngine;

public class UpgradeCottonCandyCartAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_cotton_candy_cart{this.BuildingObject.Upgrade + 1:00}";

    public override string ObjectName => "cotton_candy_cart";
}
