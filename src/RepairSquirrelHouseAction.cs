/*
 * Repair action for the squirrel house, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairSquirrelHouseAction : RepairBuildingAction
{
    public override string Key => "act_repair_squirrel_house01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "squirrel_house";
}
