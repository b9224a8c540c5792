/*
 * Build action for the apple orchard, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildAppleOrchardAction : BuildObjectAction
{
    public override string Key => "act_build_apple_orchard01";

    public override string ObjectName => "apple_orchard";

    public override string IconName => "build_apple_orchard";
}
