/*
 * A base break action that sets the destroy icon and the Build worker stage and keeps the rest of
 * the base behaviour.
 */
using UnityEngine;

public class BreakObjectAction : BaseObjectAction
{
    public override string IconName => "icon_destroy";
    public override BaseWorker.ActionStages ActionStage => BaseWorker.ActionStages.Build;
}
