/*
 * Build action for the cotton candy cart, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildCottonCandyCartAction : BuildObjectAction
{
    public override string Key => "act_build_cotton_candy_cart01";

    public override string ObjectName => "cotton_candy_cart";

    public override string IconName => "build_cotton_candy_cart";
}
