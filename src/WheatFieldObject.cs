/*
 * Grows a crop in timed cycles and lets workers harvest, water, upgrade, build or break the field.
 * On each GameManager time tick, TimeChanged starts a cycle by spending one water unit, as long as
 * the crop is not grown and water is left, then advances GrowingTime and redraws the stage sprites
 * and idle bar. Workers run actions through the Use coroutine, where the first sent worker drives
 * the work bar, waits for storage room, scores and applies the result. A harvest restarts growth,
 * while upgrade, build or break detach the field from the tick.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A wheat field: like the clover field, it grows one crop per water unit over time, a grown
/// field is harvested and an empty one offers buying water.
/// </summary>
public class WheatFieldObject : ProductionBuildingObject, IIdleProductionObject
{
    [SerializeField] private float growingDuration;
    [SerializeField] private Sprite[] growingStageSprites;
    [SerializeField] private SpriteRenderer[] growingSpriteRenderers;
    [SerializeField] private GameObject idleWorkbarPrefab;
    [SerializeField] private GameObject noWaterIcon;
    [SerializeField] private GameObject fillWaterEffect;
    [SerializeField] private int maxWater = 5;

    private int currentWater;
    private HudBar idleWorkBar;
    private float growingTime;
    /// <summary>
    /// Supplied through the ObjectActions setter; AddAdditionalActions appends to it, and the
    /// CurrentWater setter searches it.
    /// </summary>
    private List<BaseObjectAction> objectActions;
    private ObjectIdleProgress idleProgress;
    /// <summary>
    /// Cached in DelayStart; TimeChanged starts a growth cycle only when this is set and gives some
    /// resource.
    /// </summary>
    private WorkBuildingAction workAction;

    public override event System.Action<string> OnBuilt = (a) => { };

    /// <summary>
    /// The water units left; each growth cycle spends one.
    /// </summary>
    public int CurrentWater
    {
        get => currentWater;
        set
        {
            // Clamped into 0 to maxWater, so with the default cap of 5, setting 7 stores 5 and
            // setting -1 stores 0.
            currentWater = Mathf.Clamp(value, 0, maxWater);
            UpdateNoWaterIcon();
            // Copies the count and cap onto the field's buy-water action, which must already be in
            // ObjectActions; this is why AddAdditionalActions sets the water only after adding
            // that action.
            BuyWaterWheatFieldAction buyWaterWheatFieldAction = (BuyWaterWheatFieldAction)ObjectActions.FirstOrDefault((BaseObjectAction x) => x is BuyWaterWheatFieldAction);
            buyWaterWheatFieldAction.CurrentWater = currentWater;
            buyWaterWheatFieldAction.MaxWater = maxWater;
            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }

    /// <summary>
    /// Every write redraws the stage sprites, so both growth resets and ticks update the field's
    /// look.
    /// </summary>
    private float GrowingTime
    {
        get => growingTime;
        set
        {
            growingTime = value;
            UpdateGrowingSprites();
        }
    }

    private HudBar IdleWorkBar
    {
        // Created on first use on the game canvas above the field, shifted by offsetWorkBar, and
        // kept hidden until a growth cycle shows it.
        get
        {
            if (idleWorkBar == null)
            {
                GameObject idleWorkBarInstance = Instantiate(idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                idleWorkBar = idleWorkBarInstance.GetComponent<HudBar>();
                idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                idleWorkBarInstance.SetActive(value: false);
            }
            return idleWorkBar;
        }
    }

    public bool Growed => GrowingTime >= growingDuration;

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
        // The upgrade cap comes from the build action for this object's name, or from the current
        // level when none matches.
        BuildObjectAction buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault((BaseObjectAction x) => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeWheatFieldAction
        {
            BuildingObject = this,
            MaxLevel = ((buildObjectAction == null) ? Upgrade : buildObjectAction.MaxLevel)
        };
        objectActions.AddRange(new BaseObjectAction[4]
        {
            UpgradeBuildingAction,
            new WorkWheatFieldAction { BuildingObject = this },
            new BreakBuildingAction(),
            new BuyWaterWheatFieldAction { BuildingObject = this}
        });
        // Integer Random.Range excludes its maximum, so a new field starts with 3, 4 or 5 water.
        CurrentWater = Random.Range(3, 6);
    }

    public override void OnUpgradeAtGame()
    {
        base.OnUpgradeAtGame();
        // Upgrading or building during play restarts growth from an empty field.
        GrowingTime = 0f;
    }

    public override void OnBuildedAtGame()
    {
        base.OnBuildedAtGame();
        GrowingTime = 0f;
    }

    public override void OnBuildedAtStart()
    {
        base.OnBuildedAtStart();
        // Fields placed at level start are fully grown and can be harvested at once.
        GrowingTime = growingDuration;
    }

    protected override IEnumerator DelayStart()
    {
        // Picks the first WorkBuildingAction among the actions and subscribes to the time tick
        // that drives growth.
        workAction = (WorkBuildingAction)ObjectActions.FirstOrDefault((BaseObjectAction x) => x is WorkBuildingAction);
        LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += TimeChanged;
        return base.DelayStart();
    }

    private void OnDisable()
    {
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
        }
    }

    public override void RegisterUse(BaseObjectAction action)
    {
        // Only the first registration creates the shared task progress; later ones reuse it. Its
        // duration is scaled by GetFinishActionDurationWork.
        if (taskProgress == null)
        {
            taskProgress = new ObjectTaskProgress(action, 0f, LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration));
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        TrySetActiveBuildEffect(action, value: true);
        // Every sent worker increments the count and waits here until the crew that
        // CountNeedCharacters asks for has arrived.
        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Workers other than the first only wait out the same duration and leave; the first sent
        // worker alone drives the bar and applies the result.
        if (SendedWorkers[0] != worker)
        {
            while (timer >= 0f)
            {
                timer -= DeltaTimeWork;
                yield return null;
            }
            SendedWorkers.Remove(worker);
            yield break;
        }
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_wheat_field");
        }
        // Break, build and upgrade end any growth cycle, hide the idle bar and detach the field
        // from the time tick.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction)
        {
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(value: false);
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
        }
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(value: true);
        }
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        while (timer >= 0f)
        {
            timer -= DeltaTimeWork;
            taskProgress.Time = durationWork - timer;
            if (durationWork > 1f)
            {
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }
            yield return null;
        }
        TrySetActiveBuildEffect(null, value: false);
        bool noResourcesPlaceSfx = false;
        // Holds back the result each frame until storage can take the action's output, marking the
        // field stuck and posting the notice and sound only once.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;
            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }
            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }
        StuckWithFullStorage = false;
        Vector3 tempPosition = transform.position;
        int reward = 0;
        // Score is ten per needed unit, crew included: needs of 2 and 5 give 70.
        foreach (Resource needResource in action.NeedResources)
        {
            reward += needResource.Count * 10;
        }
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, reward);
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(value: false);
        }
        if (action is UpgradeWheatFieldAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is WorkWheatFieldAction)
        {
            // Working an ungrown field yields only the score.
            if (Growed)
            {
                // Only non-service give resources go into the lead worker's backpack; each filled
                // resource then counts towards award and task keys, so type Wheat, for instance,
                // adds to award_wheat and act_produce_wheat.
                List<Resource> resources = ObjectCopier.Clone(action.GiveResources.Where((Resource x) => !x.IsServiceResource()).ToList());
                SendedWorkers[0].FillBackpack(resources, false, delegate (List<Resource> filledResources)
                {
                    foreach (Resource item in filledResources)
                    {
                        GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward($"award_{item.Type.ToString().ToLower()}", item.Count);
                        LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask($"act_produce_{item.Type.ToString().ToLower()}", item.Count);
                    }
                });
                // Growth restarts at zero, so the next tick begins a new cycle if water is left.
                GrowingTime = 0f;
                UpdateNoWaterIcon();
                NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldHarvested");
            }
        }
        else if (action is BreakBuildingAction)
        {
            PreDestroyBuilding();
        }
        else if (action is BuildObjectAction)
        {
            OnBuilt(action.Key);
        }
        else if (action is BuyWaterWheatFieldAction)
        {
            // Buying water replaces the count with 3 to 5 rather than adding to it.
            CurrentWater = Random.Range(3, 6);
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("field_water");
            Instantiate(fillWaterEffect, transform.position + Vector3.up * 80f, Quaternion.identity);
        }
        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        WaitingWorkers = 0;
        SendedWorkers.Clear();
        PlayOnEndUse(tempPosition);
        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    private void TimeChanged(float time)
    {
        // The time argument is unused; growth advances by Time.deltaTime per tick.
        if (!Growed)
        {
            // A cycle starts only when none is running and water is left, and it spends one unit,
            // so 3 water give three grown crops before the field runs dry.
            if (idleProgress == null && workAction != null && workAction.GiveResources.Count > 0 && CurrentWater > 0)
            {
                idleProgress = new ObjectIdleProgress(Resource.Types.Water, GrowingTime, growingDuration);
                IdleWorkBar.gameObject.SetActive(value: true);
                CurrentWater--;
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            }
            if (idleProgress != null)
            {
                GrowingTime += Time.deltaTime;
                idleProgress.Time = GrowingTime;
                IdleWorkBar.UpdateBar(null, idleProgress.Icon, GrowingTime, growingDuration);
            }
        }
        else if (idleProgress != null)
        {
            // Once the crop is grown, the running cycle ends and the idle bar stays hidden until a
            // harvest resets growth.
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(value: false);
            UpdateNoWaterIcon();
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
        }
    }

    private void UpdateNoWaterIcon()
    {
        // The no-water icon shows only on a field that is neither grown nor growing and has no
        // water.
        noWaterIcon.SetActive(!Growed && IdleProgress == null && currentWater == 0);
    }

    private void UpdateGrowingSprites()
    {
        foreach (SpriteRenderer spriteRenderer in growingSpriteRenderers)
        {
            spriteRenderer.sprite = GetGrowingSprite();
        }
    }

    private Sprite GetGrowingSprite()
    {
        // The stage index is floor(time / duration × (count − 1)): with 4 sprites and a duration
        // of 10, time 5 picks index 1 and full growth picks index 3.
        return growingStageSprites[Mathf.FloorToInt(growingTime / growingDuration * (growingStageSprites.Length - 1))];
    }
}
