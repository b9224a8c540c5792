using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wheat field: like the clover field, it grows one crop per water unit over time, a grown
/// field is harvested and an empty one offers buying water.
/// </summary>
public class WheatFieldObject : ProductionBuildingObject, IIdleProductionObject
{
    [SerializeField] private float growingDuration;

    private int currentWater;
    private float growingTimeDown;
    private List<BaseObjectAction> objectActions;
    private ObjectIdleProgress idleProgress;

    /// <summary>
    /// The water units left; each growth cycle spends one.
    /// </summary>
    public int CurrentWater
    {
        get => currentWater;
        set => currentWater = value;
    }

    /// <summary>
    /// Grown once the growth timer reaches growingDuration.
    /// </summary>
    public bool Growed => growingTimeDown >= growingDuration;

    public override List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    public bool ShowInPanelActions => false;

    /// <summary>
    /// Non-null while the crop grows.
    /// </summary>
    public ObjectIdleProgress IdleProgress => idleProgress;

    protected override void AddAdditionalActions()
    {
        throw new NotImplementedException("issue 3: as CloverFieldObject: add the upgrade (UpgradeWheatFieldAction), work (WorkWheatFieldAction), break and buy-water (BuyWaterWheatFieldAction) actions, start with 3 to 5 water kept in the buy-water action, and grow one crop per water unit on GameManager.OnTimeChanged with the idle bar");
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        throw new NotImplementedException("issue 3: as CloverFieldObject.Use: run the job; a work action on a grown field fills the lead worker's backpack and restarts growth, buying water refills 3 to 5 water, build/upgrade/break stop the idle growth");
    }
}
