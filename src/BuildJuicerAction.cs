/*
 * Build action for the juicer, supplying its fixed key, object name and icon name.
 */
using UnityEngine;

public class BuildJuicerAction : BuildObjectAction
{
    public override string Key => "act_build_juicer01";

    public override string ObjectName => "juicer";

    public override string IconName => "build_juicer";
}
