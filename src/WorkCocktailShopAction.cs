/*
 * Work action for the cocktail shop, keyed by its tier: ActionUgprade 3 gives
 * act_work_cocktail_shop03.
 */
using UnityEngine;

public class WorkCocktailShopAction : WorkBuildingAction
{
    public override string Key => $"act_work_cocktail_shop{this.ActionUgprade:00}";

    public override string ObjectName => "cocktail_shop";

    public override string IconName => "work_cocoamilkshake";
}
