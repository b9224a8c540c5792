/*
 * Work action for the juicer, keyed by its tier: ActionUgprade 3 gives act_work_juicer03.
 */
using UnityEngine;

public class WorkJuicerAction : WorkBuildingAction
{
    public override string Key => $"act_work_juicer{this.ActionUgprade:00}";

    public override string ObjectName => "juicer";

    public override string IconName => "work_juice";
}
