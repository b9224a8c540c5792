/*
 * Repair action for the candy workshop, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairCandyWorkshopAction : RepairBuildingAction
{
    public override string Key => "act_repair_candy_workshop01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "candy_workshop";
}
