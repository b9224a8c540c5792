/*
 * Defines a stone obstacle whose single action, BreakObstacleStoneAction, is created in Awake and
 * bound to this object; ObstacleObject's Use coroutine performs the clearing.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class ObstacleStoneObject : ObstacleObject
{
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    protected override void Awake()
    {
        objectActions = new List<BaseObjectAction>
        {
            new BreakObstacleStoneAction() { ObstacleObject = this }
        };
        base.Awake();
    }
}
