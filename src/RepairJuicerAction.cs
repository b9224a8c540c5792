/*
 * Repair action for the juicer, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairJuicerAction : RepairBuildingAction
{
    public override string Key => "act_repair_juicer01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "juicer";
}
