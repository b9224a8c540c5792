/*
 * Build action for the chocolate factory, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildChocolateFactoryAction : BuildObjectAction
{
    public override string Key => "act_build_chocolate_factory01";

    public override string ObjectName => "chocolate_factory";

    public override string IconName => "build_chocolate_factory";
}
