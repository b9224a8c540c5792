/*
 * Work action for the sugar factory, keyed by its tier: ActionUgprade 3 gives
 * act_work_sugar_factory03.
 */
using UnityEngine;

public class WorkSugarFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_sugar_factory{this.ActionUgprade:00}";

    public override string ObjectName => "sugar_factory";

    public override string IconName => "work_sugar";
}
