/*
 * Turns a bridge obstacle into a repaired bridge, rather than removing it, when its break action
 * completes.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class ObstacleBridgeObject : ObstacleObject
{
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    [SerializeField]
    private Sprite repairedBridgeSprite;

    protected override void Awake()
    {
        objectActions = new List<BaseObjectAction>
        {
            new BreakObstacleBridgeAction() { ObstacleObject = this }
        };
        base.Awake();
    }

    /// <summary>
    /// Reports the destroy to GameManager as the base does, but keeps the object, swaps in the
    /// repaired sprite and makes it unselectable.
    /// </summary>
    protected override void HandleDestroy()
    {
        LocalSingletonBehaviour<GameManager>.I.HandleSuccessDestroyObject(this);
        baseSpriteRenderer.sprite = repairedBridgeSprite;
        CanSelect = false;
    }
}
