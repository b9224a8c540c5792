/*
 * Build action for the squirrel house, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildSquirrelHouseAction : BuildObjectAction
{
    public override string Key => "act_build_squirrel_house01";

    public override string ObjectName => "squirrel_house";

    public override string IconName => "build_squirrel_house";
}
