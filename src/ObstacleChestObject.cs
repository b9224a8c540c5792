/*
 * Defines a chest obstacle whose only action is breaking it open, with a sound played as that
 * action starts.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class ObstacleChestObject : ObstacleObject
{
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    protected override void Awake()
    {
        objectActions = new List<BaseObjectAction>
        {
            new BreakObstacleChestAction() { ObstacleObject = this }
        };
        base.Awake();
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {        
        // The sound plays only for BreakObstacleChestAction; the base Use coroutine calls this
        // hook for the lead worker only.
        if (action is BreakObstacleChestAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_chest");
        }
    }
}
