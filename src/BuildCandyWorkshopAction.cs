/*
 * Build action for the candy workshop, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildCandyWorkshopAction : BuildObjectAction
{
    public override string Key => "act_build_candy_workshop01";

    public override string ObjectName => "candy_workshop";

    public override string IconName => "build_candy_workshop";
}
