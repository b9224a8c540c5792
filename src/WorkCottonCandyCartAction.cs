/*
 * Work action for the cotton candy cart, keyed by its tier: ActionUgprade 3 gives
 * act_work_cotton_candy_cart03.
 */
using UnityEngine;

public class WorkCottonCandyCartAction : WorkBuildingAction
{
    public override string Key => $"act_work_cotton_candy_cart{this.ActionUgprade:00}";

    public override string ObjectName => "cotton_candy_cart";

    public override string IconName => "work_cottoncandy";
}
