/*
 * Repair action for the gift factory, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairGiftFactoryAction : RepairBuildingAction
{
    public override string Key => "act_repair_gift_factory01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "gift_factory";
}
