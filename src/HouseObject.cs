/*
 * Runs a house that produces coins by itself and also carries out worker tasks. Each TimeChanged
 * call advances CoinWorkTimeDown toward coinWorkDuration. Starting such an idle cycle spends one
 * of a limited stock of coin uses, and a full timer lets WorkHouseAction collect the coins, which
 * resets it. When the stock is empty a repair icon appears, and RepairHouseAction refills it. Use
 * is a coroutine shared by all workers sent to one task: the first worker drives the bar and
 * applies the result, and the rest only wait out the same time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HouseObject : BuildingObject, IIdleProductionObject
{
    [SerializeField]
    private int maxCoinUse = 5;
    [SerializeField]
    private float coinWorkDuration;
    [SerializeField]
    private Sprite coinReadySprite;
    [SerializeField]
    private GameObject idleWorkbarPrefab;
    [SerializeField]
    private GameObject repairIcon;

    private int currentCoinUse;
    private HudBar idleWorkBar;
    private float coinWorkTimeDown;
    private System.Collections.Generic.List<BaseObjectAction> objectActions;
    private ObjectIdleProgress idleProgress;
    private WorkBuildingAction workAction;

    public int CurrentCoinUse
    {
        get => currentCoinUse;
        // Mathf.Clamp keeps the value within 0..maxCoinUse, so decrementing at 0 stays 0. It then
        // copies both counts into the RepairHouseAction, which must already be in ObjectActions;
        // that is why AddAdditionalActions sets it only after AddRange.
        set
        {
            currentCoinUse = Mathf.Clamp(value, 0, maxCoinUse);
            UpdateRepairIcon();

            var repairHouseAction = ObjectActions.FirstOrDefault(x => x is RepairHouseAction) as RepairHouseAction;
            repairHouseAction.CurrentCoinUse = currentCoinUse;
            repairHouseAction.MaxCoinUse = maxCoinUse;

            GameManager.I.DoResourcesChanged();
        }
    }
    private float CoinWorkTimeDown { get => coinWorkTimeDown; set => coinWorkTimeDown = value; }
    private HudBar IdleWorkBar
    {
        get
        {
            if (idleWorkBar == null)
            {
                var go = Instantiate(idleWorkbarPrefab, GameManager.I.CanvasUI.transform);
                idleWorkBar = go.GetComponent<HudBar>();
                idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                go.SetActive(false);
            }
            return idleWorkBar;
        }
    }

    public bool CoinReady => CoinWorkTimeDown >= coinWorkDuration;

    public override System.Collections.Generic.List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    public override event System.Action<string> OnBuilt = key => { };

    public bool ShowInPanelActions => false;
    public ObjectIdleProgress IdleProgress => idleProgress;

    protected override void AddAdditionalActions()
    {
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;
        this.UpgradeBuildingAction = new UpgradeHouseAction()
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        objectActions.AddRange(new System.Collections.Generic.List<BaseObjectAction>()
        {
            this.UpgradeBuildingAction,
            new WorkHouseAction()
            {
                BuildingObject = this
            },
            new RepairHouseAction()
            {
                BuildingObject = this
            },
            new BreakBuildingAction()
        });
        // Random.Range with int arguments excludes the upper bound, so this gives 3, 4 or 5 uses
        // before clamping.
        CurrentCoinUse = UnityEngine.Random.Range(3, 6);
    }

    public override void OnUpgradeAtGame()
    {
        base.OnUpgradeAtGame();
        CoinWorkTimeDown = 0;
    }

    public override void OnBuildedAtGame()
    {
        base.OnBuildedAtGame();
        CoinWorkTimeDown = 0;
    }

    /// <summary>
    /// A house placed at start begins with a full timer, so its first coin can be collected at
    /// once.
    /// </summary>
    public override void OnBuildedAtStart()
    {
        base.OnBuildedAtStart();
        CoinWorkTimeDown = coinWorkDuration;
    }

    /// <summary>
    /// Not an iterator itself: the lookup and the subscription run as soon as it is called, before
    /// the base coroutine it returns starts. TimeChanged relies on the cached workAction.
    /// </summary>
    protected override IEnumerator DelayStart()
    {
        workAction = ObjectActions.FirstOrDefault(x => x is WorkBuildingAction) as WorkBuildingAction;
        GameManager.I.OnTimeChanged += TimeChanged;
        return base.DelayStart();
    }

    /// <summary>
    /// Only one task can be pending: while taskProgress is set, further calls are ignored.
    /// </summary>
    public override void RegisterUse(BaseObjectAction action)
    {
        if (taskProgress == null)
        {
            var duration = GameManager.I.GetFinishActionDurationWork(action.Duration);
            taskProgress = new ObjectTaskProgress(action, 0, duration);
            GameGUIManager.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        TrySetActiveBuildEffect(action, true);
        
        if (action is BreakBuildingAction)
        {
            IsDestroying = true;
        }

        // Every worker increments the shared counter and waits frame by frame until
        // CountNeedCharacters(action) have arrived.
        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }

        var durationWork = GameManager.I.GetFinishActionDurationWork(action.Duration);
        var timer = durationWork;
        // Only the first worker sent applies the outcome; any other worker waits out the same
        // duration, removes itself from SendedWorkers and ends without touching progress or
        // rewards.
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

        if (action is WorkBuildingAction)
        {
            AudioWrapper.I.PlaySfx("work_house");
        }

        // Building, upgrading or breaking cancels any idle coin cycle, hides its bar and
        // unsubscribes TimeChanged, so idle production stops advancing from here.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction)
        {
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(false);
            GameManager.I.HandleObjectIdleWorkStart(this);
            GameManager.I.OnTimeChanged -= TimeChanged;
        }

        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(true);
        }

        GameGUIManager.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            timer -= DeltaTimeWork;
            taskProgress.Time = durationWork - timer;
            if (durationWork > 1)
            {
                WorkBar.UpdateBar(icon: null, overlayIcon: this.taskProgress.Icon, value: durationWork - timer, maxValue: durationWork);
            }
            yield return null;

        }

        TrySetActiveBuildEffect(null, false);

        var scorePos = transform.position;

        var scoreCount = 0;

        // Ten points per unit of needed resource: needing 5 Coin and 2 Wheat gives (5 + 2) * 10 =
        // 70.
        foreach (var res in action.NeedResources)
        {
            scoreCount += res.Count * 10;
        }
        
        GameManager.I.AddScores(transform.position, scoreCount);    

        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        if (action is UpgradeHouseAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is BreakBuildingAction)
        {
            PreDestroyBuilding();
        }
        else if (action is RepairHouseAction)
        {
            CurrentCoinUse = UnityEngine.Random.Range(3, 6);
        }
        else if (action is BuildObjectAction)
        {
            OnBuilt.Invoke(action.Key);
        }
        else if (action is WorkHouseAction)
        {
            // A work action without a ready coin gives nothing. Service resources are filtered out
            // before the rest fills the first worker's backpack. Then the timer restarts and the
            // repair icon is rechecked, which is where it first appears after the last use is
            // spent.
            if (CoinReady)
            {
                var resourcesToFill = ObjectCopier.Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());
                SendedWorkers[0].FillBackpack(resourcesToFill, false);
                CoinWorkTimeDown = 0;
                UpdateRepairIcon();
            }
        }

        // Cleanup runs for every outcome. Clearing taskProgress lets RegisterUse accept a new task
        // and lets TimeChanged resume idle work.
        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        WaitingWorkers = 0;
        SendedWorkers.Clear();
        PlayOnEndUse(scorePos);

        taskProgress = null;
        GameGUIManager.I.DoObjectProgress(this);
    }

    /// <summary>
    /// While a task is pending, the idle bar is hidden and the coin timer is frozen. Otherwise a
    /// cycle starts only if none is running, the work action gives resources and a use remains. The
    /// timer grows by Time.deltaTime per call: with coinWorkDuration 10, 9.99 plus 0.02 reaches
    /// 10.01, and the next call switches to the ready state.
    /// </summary>
    private void TimeChanged(float time)
    {
        if (TaskProgress != null)
        {
            IdleWorkBar.gameObject.SetActive(false);
            return;
        }
        IdleWorkBar.gameObject.SetActive(true);

        if (!CoinReady)
        {
            if (idleProgress == null && workAction != null && workAction.GiveResources.Count > 0 && CurrentCoinUse > 0)
            {
                // idleProgress is set before the decrement, so spending the last use leaves
                // UpdateRepairIcon seeing a running cycle, and the icon stays hidden.
                idleProgress = new ObjectIdleProgress(Resource.Types.Coin, CoinWorkTimeDown, coinWorkDuration);
                CurrentCoinUse--;
                GameManager.I.HandleObjectIdleWorkStart(this);
            }

            if (idleProgress != null)
            {
                CoinWorkTimeDown += Time.deltaTime;
                idleProgress.Time = CoinWorkTimeDown;
                IdleWorkBar.UpdateBar(icon: null, overlayIcon: idleProgress.Icon, value: CoinWorkTimeDown, maxValue: coinWorkDuration);
            }
            else
            {
                IdleWorkBar.gameObject.SetActive(false);
            }
        }
        else
        {
            if (idleProgress != null)
            {
                idleProgress = null;
                UpdateRepairIcon();
                GameManager.I.HandleObjectIdleWorkStart(this);
            }
            IdleWorkBar.UpdateBar(icon: coinReadySprite, overlayIcon: null, value: 1, maxValue: 1);
        }
    }

    private void UpdateRepairIcon()
    {
        repairIcon.SetActive(!CoinReady && IdleProgress == null && currentCoinUse == 0);
    }
}
