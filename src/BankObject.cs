/*
 * A bank building runs one Use coroutine per sent worker for each action. The coroutines wait
 * until enough workers have arrived. Only the first sent worker drives the progress bar and
 * applies the result; the other workers count down the same duration and then drop out. When the
 * work finishes, the lead coroutine blocks while storage cannot take the action's resources and
 * flags StuckWithFullStorage. It then awards scores and dispatches by action type to upgrade, fill
 * the worker's backpack, destroy, repair or finish building. The key animator plays while a work
 * action runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class BankObject : BuildingObject, IStuckWithFullStorageObject
{
    [SerializeField] private GameObject screenResourceItemPrefab;

    /// <summary>
    /// Its "Works" bool is set to true in OnUseBegin and false in OnUseEnd, only for work actions.
    /// </summary>
    [SerializeField] private Animator keyAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get { return this.objectActions; }
        set { this.objectActions = value; }
    }

    /// <summary>
    /// True while a finished action is waiting for storage room; set back to false once the
    /// resources fit.
    /// </summary>
    public bool StuckWithFullStorage { get; set; }

    protected override void AddAdditionalActions()
    {
        var buildAction =
            this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName) as
                BuildObjectAction;
        this.UpgradeBuildingAction = new UpgradeBankAction()
            { BuildingObject = this, MaxLevel = buildAction == null ? this.Upgrade : buildAction.MaxLevel };
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkBankAction { BuildingObject = this, ActionUgprade = 1 },
            new WorkBankAction { BuildingObject = this, ActionUgprade = 2 },
            new WorkBankAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkBankAction { BuildingObject = this, ActionUgprade = 4 },
            new RepairBankAction { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    /// <summary>
    /// Progress is created only when none exists, so later calls during a running task are ignored.
    /// The first registered action's duration sets the total.
    /// </summary>
    public override void RegisterUse(BaseObjectAction action)
    {
        if (this.taskProgress == null)
        {
            this.taskProgress = new ObjectTaskProgress(action, 0f, LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration));
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        // Each arriving worker increments WaitingWorkers, and every coroutine waits frame by frame
        // until the count reaches CountNeedCharacters. For example, a two-worker action holds the
        // first worker until the second arrives.
        this.WaitingWorkers++;
        while (this.WaitingWorkers < this.CountNeedCharacters(action))
        {
            yield return null;
        }

        //берем в Work только если earir в этой постройке, иначе в ожидание
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        var timer = durationWork;
        // Only SendedWorkers[0] performs the action. Every other worker waits out the same
        // duration, removes itself from SendedWorkers and stops.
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

        this.OnUseBegin(action);

        // The work bar is shown only when the duration is greater than 1.
        if (durationWork > 1)
        {
            this.WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        // timer drops by DeltaTimeWork each frame, and Time stores the elapsed part. For example,
        // a duration of 5 with a timer of 2 gives 3. The loop runs until timer goes negative.
        while (timer >= 0)
        {
            timer -= this.DeltaTimeWork;
            this.taskProgress.Time = durationWork - timer;
            if (durationWork > 1)
            {
                this.WorkBar.UpdateBar(null, this.taskProgress.Icon, durationWork - timer, durationWork);
            }

            yield return null;
        }

        var noResourcesPlaceSfx = false;
        // Completion stalls here until storage can accept GiveResources. The notification and
        // sound fire once per stall, while the bar shows the no-space icon on every frame.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            this.StuckWithFullStorage = true;
            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }

            this.WorkBar.UpdateBar(this.noPlaceForResourceWorkbarIcon, this.taskProgress.Icon,
                durationWork - timer, durationWork);
            yield return null;
        }

        this.StuckWithFullStorage = false;
        var pos = this.transform.position;
        // The score is 10 per unit of each needed resource, e.g. needs of 3 and 2 units give 50.
        var costAction = action.NeedResources.Aggregate(0, (current, r) => current + r.Count * 10);
        LocalSingletonBehaviour<GameManager>.I.AddScores(this.transform.position, costAction);

        if (durationWork > 1)
        {
            this.WorkBar.gameObject.SetActive(false);
        }

        if (action is UpgradeBankAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is WorkBankAction)
        {
            // Service resources are filtered out, and the remaining list goes through
            // ObjectCopier.Clone before the lead worker's backpack receives it.
            var giveResources = ObjectCopier.Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());
            this.SendedWorkers[0].FillBackpack(giveResources, false, null);
        }
        else if (action is BreakBuildingAction)
        {
            this.PreDestroyBuilding();
        }
        else if (action is RepairBankAction)
        {
            // Repair calls OnUpgrade with level 1 instead of Upgrade + 1.
            OnUpgrade(action.Key, 1);
        }
        else if (action is BuildObjectAction)
        {
            this.OnBuilt(action.Key);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        // Only the lead worker resets the shared counters, after the result has been applied.
        this.WaitingWorkers = 0;
        this.SendedWorkers.Clear();
        this.PlayOnEndUse(pos);
        this.OnUseEnd(action);

        // Clearing taskProgress lets RegisterUse create a new one for the next action.
        this.taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_bank");
            this.keyAnimator.SetBool("Works", true);
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            this.keyAnimator.SetBool("Works", false);
        }
    }

    /// <summary>
    /// It starts with an empty handler, so the invocation in Use needs no null check.
    /// </summary>
    public override event Action<string> OnBuilt = a => { };
}
