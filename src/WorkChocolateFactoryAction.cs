/*
 * Work action for the chocolate factory, keyed by its tier: ActionUgprade 3 gives
 * act_work_chocolate_factory03.
 */
using UnityEngine;

public class WorkChocolateFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_chocolate_factory{this.ActionUgprade:00}";

    public override string ObjectName => "chocolate_factory";

    public override string IconName => "work_chocolates";
}
