/*
 * A storage building that registers itself in GameManager's BarnObjects when it starts at a level
 * above 0. It removes itself when disabled or destroyed. Its actions are upgrade, repair and
 * break, and its capacity is read from the configured build action for its current level. Use
 * follows the same worker-wait and lead-worker pattern as the bank but has no full-storage wait
 * and no work action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class BarnObject : BuildingObject
{
    private List<BaseObjectAction> objectActions;

    /// <summary>
    /// Holds the Capacity resource count from this level's build action and is set in
    /// AddAdditionalActions.
    /// </summary>
    [HideInInspector] public int Capacity;

    public override List<BaseObjectAction> ObjectActions
    {
        get { return this.objectActions; }
        set { this.objectActions = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Only barns with Upgrade above 0 are registered.
        if (Upgrade > 0)
        {
            LocalSingletonBehaviour<GameManager>.I.BarnObjects.Add(this);
        }
    }

    protected override void AddAdditionalActions()
    {
        var buildAction =
            this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName) as
                BuildObjectAction;
        this.UpgradeBuildingAction = new UpgradeBarnAction()
            { BuildingObject = this, MaxLevel = buildAction == null ? this.Upgrade : buildAction.MaxLevel };
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new RepairBarnAction { BuildingObject = this },
            new BreakBarnAction()
        });
        // The key combines the upgrade action's object name with the level padded to two digits,
        // e.g. level 3 gives act_build_ followed by the name and 03.
        var actionBuild = ConfigManager.Instance.GetPlayerAction(
            $"act_build_{this.UpgradeBuildingAction.ObjectName}{Upgrade:00}");
        // Capacity is the count of Capacity-type resources that this build action gives.
        this.Capacity =
            LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Capacity,
                actionBuild.GiveResources);
    }

    public override void RegisterUse(BaseObjectAction action)
    {
        if (this.taskProgress == null)
        {
            var workTime = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

            this.taskProgress = new ObjectTaskProgress(action, 0f, workTime);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        // IsDestroying is set before waiting for workers, so it stays true throughout the break.
        if (action is BreakBarnAction)
        {
            IsDestroying = true;
        }

        // Each worker's coroutine waits until WaitingWorkers reaches the number this action needs.
        this.WaitingWorkers++;
        while (this.WaitingWorkers < this.CountNeedCharacters(action))
        {
            yield return null;
        }

        //берем в Work только предмет, когда в этой постройке, иначе в ожидание
        var workTime = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        var timer = workTime;
        // Non-lead workers only count down the duration, then remove themselves and stop.
        if (this.SendedWorkers[0] != worker)
        {
            while (timer >= 0)
            {
                timer -= this.DeltaTimeWork;
                yield return null;
            }

            this.SendedWorkers.Remove(worker);
            yield break;
        }

        if (workTime > 1)
        {
            this.WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        // Elapsed time is work time minus timer, e.g. 4 minus 1.5 gives 2.5.
        while (timer >= 0)
        {
            timer -= this.DeltaTimeWork;
            this.taskProgress.Time = workTime - timer;
            if (workTime > 1)
            {
                this.WorkBar.UpdateBar(null, this.taskProgress.Icon, workTime - timer, workTime);
            }

            yield return null;
        }

        var pos = this.transform.position;
        // Scores add 10 per unit of each needed resource.
        var costAction = action.NeedResources.Aggregate(0, (current, r) => current + r.Count * 10);
        LocalSingletonBehaviour<GameManager>.I.AddScores(this.transform.position, costAction);

        if (workTime > 1)
        {
            this.WorkBar.gameObject.SetActive(false);
        }

        if (action is UpgradeBarnAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is BreakBarnAction)
        {
            this.PreDestroyBuilding();
        }
        else if (action is RepairBarnAction)
        {
            // Repair sets the level through OnUpgrade with 1 rather than Upgrade + 1.
            OnUpgrade(action.Key, 1);
        }
        else if (action is BuildObjectAction)
        {
            this.OnBuilt(action.Key);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        // The lead worker clears the shared counters so the next action starts fresh.
        this.WaitingWorkers = 0;
        this.SendedWorkers.Clear();
        this.PlayOnEndUse(pos);

        // A null taskProgress lets RegisterUse start progress for the next action.
        this.taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Unsubscribe();
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    /// <summary>
    /// Both OnDestroy and OnDisable call this. List.Remove on a barn that is absent does nothing,
    /// and the Inited check skips removal when GameManager is not set up.
    /// </summary>
    private void Unsubscribe()
    {
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.BarnObjects.Remove(this);
        }
    }

    /// <summary>
    /// The empty default handler lets Use invoke the event without a null check.
    /// </summary>
    public override event Action<string> OnBuilt = a => { };
}
