/*
 * Base for production buildings that run build, work, upgrade, repair and break actions as a timed
 * coroutine. RegisterUse creates one progress record. Each worker entering Use waits until enough
 * workers are present. The first sent worker then runs a timer sped up by the production bonus,
 * waits for storage room for GiveResources, scores the action and applies an outcome chosen by
 * action type. The other workers wait the same duration and leave. StuckWithFullStorage reports
 * the storage wait, and the shared worker state is reset at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public abstract class ProductionBuildingObject : BuildingObject, IStuckWithFullStorageObject
{
    [SerializeField]
    private GameObject screenResourceItemPrefab;

    protected GameObject ScreenResourceItemPrefab { get { return screenResourceItemPrefab; } }

    protected override float DeltaTimeWork
    {
        get
        {
            // The bonus is a percentage: a value of 25 makes each frame's step 1.25 times the
            // base, so a task lasting 10 units ends after about 8 units of base time.
            return base.DeltaTimeWork * (1 + GlobalSingletonBehaviour<GameBonusesManager>.I.GetProductionSpeedBonusValue() / 100f);
        }
    }

    public bool StuckWithFullStorage { get; set; }

    /// <summary>
    /// The event starts with an empty handler, so OnBuilt can be raised without a null check.
    /// </summary>
    public override event Action<string> OnBuilt = (a) => { };

    public override void RegisterUse(BaseObjectAction action)
    {
        if (taskProgress == null)
        {
            var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
            taskProgress = new ObjectTaskProgress(action, 0, durationWork);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        // Every arriving worker switches the build effect on, but only the lead worker switches it
        // off once the timer ends.
        TrySetActiveBuildEffect(action, true);

        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }

        var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Only the worker at index 0 completes the task; the others count down the same duration
        // and then remove themselves.
        if (SendedWorkers[0] != worker)
        {
            while (timer >= 0)
            {
                timer -= DeltaTimeWork;
                yield return null;
            }
            SendedWorkers.Remove(worker);
            yield break;
        }

        OnUseBegin(action);

        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        while (timer >= 0)
        {
            timer -= DeltaTimeWork;

            taskProgress.Time = durationWork - timer;
            if (durationWork > 1)
            {
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }
            yield return null;
        }

        TrySetActiveBuildEffect(null, false);

        var noResourcesPlaceSfx = false;
        // While storage is full, the bar keeps the finished progress but shows the no-place icon,
        // and the sound plays once per wait.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;
            if (!noResourcesPlaceSfx)
            {
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }            

            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }
        StuckWithFullStorage = false;

        var pos = transform.position;

        // Score is 10 per unit of needed resources only; needs of 4 and 1 units give 50, and given
        // resources do not count.
        int scores = 0;
        foreach (var res in action.NeedResources)
        {
            scores += res.Count * 10;
        }
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, scores);
        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        // Exactly one outcome is applied, the first matching type in this order. An upgrade passes
        // the next level to OnUpgrade, and a repair passes level 1.
        if (action is UpgradeBuildingAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is WorkBuildingAction)
        {
            // Service resources are filtered out before delivery. Each item the callback receives
            // updates both an award_ counter and an act_produce_ counter, keyed by the lowercased
            // type name.
            var produceResources = action.GiveResources.Where(x => !x.IsServiceResource()).ToList().Clone();
            SendedWorkers[0].FillBackpack(produceResources, false, (resources) => 
            {
                foreach (var item in resources)
                {
                    GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward(string.Format("award_{0}", item.Type.ToString().ToLower()), item.Count);
                    LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", item.Type.ToString().ToLower()), item.Count);
                }
            });
        }
        else if (action is BreakBuildingAction)
        {
            // A break action calls PreDestroyBuilding, and the common cleanup below still runs
            // afterwards.
            PreDestroyBuilding();
        }
        else if (action is RepairBuildingAction)
        {
            OnUpgrade(action.Key, 1);
        }
        else if (action is BuildObjectAction)
        {
            OnBuilt(action.Key);
        }        

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        WaitingWorkers = 0;
        SendedWorkers.Clear();

        PlayOnEndUse(pos);

        OnUseEnd(action);

        // Clearing taskProgress lets the next RegisterUse create a new record, and the GUI refresh
        // shows that no task is running.
        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }
}
