/*
 * Repair action for the cotton candy cart, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairCottonCandyCartAction : RepairBuildingAction
{
    public override string Key => "act_repair_cotton_candy_cart01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "cotton_candy_cart";
}
