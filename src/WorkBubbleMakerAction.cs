/*
 * Work action for the bubble maker, keyed by its tier: ActionUgprade 3 gives
 * act_work_bubble_maker03.
 */
using UnityEngine;

public class WorkBubbleMakerAction : WorkBuildingAction
{
    public override string Key => $"act_work_bubble_maker{this.ActionUgprade:00}";

    public override string ObjectName => "bubble_maker";

    public override string IconName => "work_lemonade";
}
