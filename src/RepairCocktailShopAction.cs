/*
 * Repair action for the cocktail shop, giving its fixed key, upgrade icon and object name.
 */
using UnityEngine;

public class RepairCocktailShopAction : RepairBuildingAction
{
    public override string Key => "act_repair_cocktail_shop01";

    public override string IconName => "icon_upgrade";

    public override string ObjectName => "cocktail_shop";
}
