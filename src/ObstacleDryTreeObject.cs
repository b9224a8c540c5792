/*
 * Dry tree obstacle whose only action is breaking it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleDryTreeObject : ObstacleObject
{
    List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions { get => objectActions; set => objectActions = value; }

    protected override void Awake()
    {
        // The list is built before base.Awake, so base setup that reads ObjectActions already
        // finds the break action.
        objectActions = new List<BaseObjectAction>() { new BreakObstacleDryTreeAction() {ObstacleObject = this} };
        base.Awake();
    }
}
