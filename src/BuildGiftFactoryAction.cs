/*
 * Build action for the gift factory, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildGiftFactoryAction : BuildObjectAction
{
    public override string Key => "act_build_gift_factory01";

    public override string ObjectName => "gift_factory";

    public override string IconName => "build_gift_factory";
}
