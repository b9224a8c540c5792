/*
 * Build action for the bubble maker, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildBubbleMakerAction : BuildObjectAction
{
    public override string Key => "act_build_bubble_maker01";

    public override string ObjectName => "bubble_maker";

    public override string IconName => "build_bubble_maker";
}
