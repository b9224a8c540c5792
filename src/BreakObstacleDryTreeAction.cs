/*
 * Break action for the dry tree obstacle, staged as cutting; an obstacle upgrade of 3 gives the
 * key act_break_obst_dry_tree03.
 */
using UnityEngine;

public class BreakObstacleDryTreeAction : BreakObstacleAction
{
    public override string Key => $"act_break_obst_dry_tree{this.ObstacleObject.Upgrade:00}";

    public override string ObjectName => "obst_dry_tree";

    public override BaseWorker.ActionStages ActionStage => BaseWorker.ActionStages.Cut;
}
