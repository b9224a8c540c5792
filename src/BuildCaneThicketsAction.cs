/*
 * Build action for the cane thickets, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildCaneThicketsAction : BuildObjectAction
{
    public override string Key => "act_build_cane_thickets01";

    public override string ObjectName => "cane_thickets";

    public override string IconName => "build_cane_thickets";
}
