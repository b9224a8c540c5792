/*
 * Build action for the cocktail shop, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildCocktailShopAction : BuildObjectAction
{
    public override string Key => "act_build_cocktail_shop01";

    public override string ObjectName => "cocktail_shop";

    public override string IconName => "build_cocktail_shop";
}
