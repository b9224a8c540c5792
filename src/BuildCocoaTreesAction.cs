/*
 * Build action for the cocoa trees, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildCocoaTreesAction : BuildObjectAction
{
    public override string Key => "act_build_cocoa_trees01";

    public override string ObjectName => "cocoa_trees";

    public override string IconName => "build_cocoa_trees";
}
