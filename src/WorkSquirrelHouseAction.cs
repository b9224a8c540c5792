/*
 * Work action for the squirrel house, keyed by its tier: ActionUgprade 3 gives
 * act_work_squirrel_house03.
 */
using UnityEngine;

public class WorkSquirrelHouseAction : WorkBuildingAction
{
    public override string Key => $"act_work_squirrel_house{this.ActionUgprade:00}";

    public override string ObjectName => "squirrel_house";

    public override string IconName => "work_chocolatenuts";
}
