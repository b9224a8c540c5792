/*
 * Work action for the gift factory, keyed by its tier: ActionUgprade 3 gives
 * act_work_gift_factory03.
 */
using UnityEngine;

public class WorkGiftFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_gift_factory{this.ActionUgprade:00}";

    public override string ObjectName => "gift_factory";

    public override string IconName => "work_candybox";
}
