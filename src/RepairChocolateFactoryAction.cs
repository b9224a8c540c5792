/*
 * Repair action for the chocolate factory, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairChocolateFactoryAction : RepairBuildingAction
{
    public override string Key => "act_repair_chocolate_factory01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "chocolate_factory";
}
