/*
 * Repair action for the bubble maker, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairBubbleMakerAction : RepairBuildingAction
{
    public override string Key => "act_repair_bubble_maker01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "bubble_maker";
}
