/*
 * Build action for the sugar factory, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildSugarFactoryAction : BuildObjectAction
{
    public override string Key => "act_build_sugar_factory01";

    public override string ObjectName => "sugar_factory";

    public override string IconName => "build_sugar_factory";
}
