/*
 * Work action for the candy workshop, keyed by its tier: ActionUgprade 3 gives
 * act_work_candy_workshop03.
 */
using UnityEngine;

public class WorkCandyWorkshopAction : WorkBuildingAction
{
    public override string Key => $"act_work_candy_workshop{this.ActionUgprade:00}";

    public override string ObjectName => "candy_workshop";

    public override string IconName => "work_lollipop";
}
