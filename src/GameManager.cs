using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a level: its state, the objects and building slots on the map, the level clock and the
/// changes of the player's stock.
/// </summary>
public class GameManager : LocalSingletonBehaviour<GameManager>
{
    /// <summary>
    /// The level to run (1 to 5); its settings come from ConfigManager.
    /// </summary>
    [SerializeField] private int levelNumber;

    /// <summary>
    /// Doubles the workers' speed.
    /// </summary>
    public bool SpeedBonusActive;

    /// <summary>
    /// Adds 1 to each stack a worker unloads.
    /// </summary>
    public bool ResourceBonusActive;

    /// <summary>
    /// The workers hired in the town hall during the level.
    /// </summary>
    public int HiredWorkers;

    public Camera Camera;

    /// <summary>
    /// The world-UI canvas (work bars, resource icons).
    /// </summary>
    public GameObject CanvasUI;

    /// <summary>
    /// The main UI canvas.
    /// </summary>
    public GameObject CanvasUIMain;

    public GameObject WorkerPrefab;

    /// <summary>
    /// One template per building ObjectName, copied when a building is put on a slot.
    /// </summary>
    public List<BuildingObject> BuildingPrefabs = new List<BuildingObject>();

    public BuildingObjectController TownHallObjectBuildingController;

    public List<BarnObject> BarnObjects = new List<BarnObject>();

    public List<TradingPostObject> TradingPostObjects = new List<TradingPostObject>();

    /// <summary>
    /// The map objects that are not buildings or building places.
    /// </summary>
    public List<BaseInObject> SimpleObjects = new List<BaseInObject>();

    /// <summary>
    /// All building slots of the level.
    /// </summary>
    public List<BuildingObjectController> BuildingObjectControllersObjects = new List<BuildingObjectController>();

    /// <summary>
    /// The game-clock tick.
    /// </summary>
    public event Action<float> OnTimeChanged;

    public event Action<List<Resource>> OnResourcesChanged;

    public event Action<List<Resource>, BaseWorker> OnResourcesAdded;

    public event Action<BaseInObject> OnObjectSuccessDestroy;

    public event Action<BuildingObjectController> OnBuildingSuccessUpgrade;

    /// <summary>
    /// True once the level has finished initialising.
    /// </summary>
    public bool GameInited { get; private set; }

    public int LevelNumber => levelNumber;

    /// <summary>
    /// The scores earned in the level.
    /// </summary>
    public int Scores { get; private set; }

    /// <summary>
    /// True while a finish or award panel is showing.
    /// </summary>
    public bool IsFinishPanel { get; set; }

    /// <summary>
    /// The seconds the level has run since it was set up.
    /// </summary>
    private float levelTime;

    /// <summary>
    /// Sets the level up from its data: the stock and workers, the tasks, the build actions and
    /// start level of every building slot (the slot then marks its building as built at the
    /// start), the cost and yield of every obstacle, then the task pins.
    /// </summary>
    private void Start()
    {
        LevelData levelData = ConfigManager.Instance.GetLevelData(levelNumber);

        GameResourceManager resourceManager = LocalSingletonBehaviour<GameResourceManager>.I;
        resourceManager.Resources.Clear();
        resourceManager.Resources.AddRange(ObjectCopier.Clone(levelData.StartResources));
        resourceManager.StartWorkers = levelData.StartWorkers;
        resourceManager.AdditionalWorkers = levelData.AdditionalWorkers;

        LocalSingletonBehaviour<LevelTaskController>.I.SetTasks(levelData.Tasks);
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.SetTasks(levelData.BuildingTasks);

        foreach (BuildingObjectController controller in BuildingObjectControllersObjects.ToList())
        {
            LevelSlot slot = levelData.GetSlot(controller.gameObject.name);
            // The level is set before the actions, because the building's additional actions
            // read their config keys from it.
            if (controller.BaseBuildingObject != null)
            {
                controller.BaseBuildingObject.Upgrade = slot.Level;
            }
            controller.SetActions(CreateBuildActions(slot));
            if (controller.BaseBuildingObject is MarketObject market)
            {
                SetMarketTrades(market, levelData.GetMarketTrades(controller.gameObject.name));
            }
        }

        foreach (ObstacleObject obstacle in SimpleObjects.OfType<ObstacleObject>())
        {
            SetObstacleResources(obstacle, levelData.GetObstacle(obstacle.gameObject.name));
        }

        // Every building has its start level now.
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
        LocalSingletonBehaviour<LevelTaskPingController>.I.ShowPins();

        GameInited = true;
        DoResourcesChanged();
        StartCoroutine(LaunchTutorial());
    }

    /// <summary>
    /// Launches the level's tutorial, if the scene has one, a frame after the level is set up:
    /// by then every object of the scene has started (the UI controls register with
    /// GamePlayBlockController in their Start), so the tutorial finds what it looks up.
    /// </summary>
    private System.Collections.IEnumerator LaunchTutorial()
    {
        yield return null;
        BaseTutorial tutorial = FindObjectOfType<BaseTutorial>();
        if (tutorial != null)
        {
            tutorial.Launch();
        }
    }

    /// <summary>
    /// The level clock.
    /// </summary>
    private void Update()
    {
        if (!GameInited)
        {
            return;
        }

        levelTime += Time.deltaTime;
        OnTimeChanged?.Invoke(levelTime);
    }

    /// <summary>
    /// The effective duration of a job of the given configured duration.
    /// </summary>
    public float GetFinishActionDurationWork(float duration)
    {
        // The speed bonus makes the workers work twice as fast as well as walk twice as fast.
        if (SpeedBonusActive)
        {
            return duration / 2f;
        }
        return duration;
    }

    public void AddScores(Vector3 position, int scores)
    {
        Scores += scores;
    }

    /// <summary>
    /// Raises OnResourcesChanged with the player's current stock.
    /// </summary>
    public void DoResourcesChanged()
    {
        OnResourcesChanged?.Invoke(LocalSingletonBehaviour<GameResourceManager>.I.Resources);
    }

    /// <summary>
    /// Whether the player can afford the resources: every good is in stock and the crew (Worker)
    /// is no larger than the town hall's maximum of workers. Capacity and Cell cost nothing.
    /// </summary>
    public bool RequiredResourcesExistMaxCharacters(List<Resource> resources)
    {
        if (resources == null)
        {
            return true;
        }

        GameResourceManager resourceManager = LocalSingletonBehaviour<GameResourceManager>.I;
        foreach (Resource.Types type in resources.Select(x => x.Type).Distinct())
        {
            int needCount = resourceManager.GetCountResource(type, resources);
            if (type == Resource.Types.Worker)
            {
                if (needCount > MaxWorkers)
                {
                    return false;
                }
            }
            else if (type != Resource.Types.Capacity && type != Resource.Types.Cell)
            {
                if (resourceManager.GetCountResource(type, resourceManager.Resources) < needCount)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stores a worker's backpack in the player's stock. Goods that take room are stored up to
    /// the free capacity (beyond it when overdraw); the counts of the list are set to what was
    /// stored, so the worker's unload callback sees the stored amounts. Service resources are
    /// not goods and are skipped.
    /// </summary>
    public void AddResources(List<Resource> resources, bool overdraw, BaseWorker worker)
    {
        GameResourceManager resourceManager = LocalSingletonBehaviour<GameResourceManager>.I;
        int freeRoom = Mathf.Max(resourceManager.Capacity - resourceManager.StoredCount, 0);
        foreach (Resource resource in resources)
        {
            if (resource.IsServiceResource())
            {
                continue;
            }
            if (!overdraw && resourceManager.IsStoredResource(resource.Type))
            {
                resource.Count = Mathf.Min(resource.Count, freeRoom);
                freeRoom -= resource.Count;
            }
            GetStockResource(resource.Type).Count += resource.Count;
        }

        OnResourcesAdded?.Invoke(resources, worker);
        DoResourcesChanged();
    }

    /// <summary>
    /// Takes the goods of the list from the stock (the cost of an order for the source object);
    /// service resources are not goods and stay. A null list (an action with no cost set) takes
    /// nothing.
    /// </summary>
    public void TakeResources(List<Resource> resources, BaseInObject source)
    {
        foreach (Resource resource in resources ?? new List<Resource>())
        {
            if (resource.IsServiceResource())
            {
                continue;
            }
            Resource stockResource = GetStockResource(resource.Type);
            stockResource.Count = Mathf.Max(stockResource.Count - resource.Count, 0);
        }

        DoResourcesChanged();
    }

    /// <summary>
    /// One more worker for the town hall; its worker count shows on the next resources change.
    /// </summary>
    public void HireWorker()
    {
        HiredWorkers++;
        DoResourcesChanged();
    }

    /// <summary>
    /// A cleared object leaves the level; the bridge stays on the map, repaired, and takes no
    /// more clicks.
    /// </summary>
    public void HandleSuccessDestroyObject(BaseInObject obj)
    {
        LeaveLevel(obj);
        OnObjectSuccessDestroy?.Invoke(obj);
    }

    /// <summary>
    /// An object that is cleared or destroyed leaves the level's objects and the selection.
    /// </summary>
    public void LeaveLevel(BaseInObject obj)
    {
        SimpleObjects.Remove(obj);
        InteractObjectController interact = LocalSingletonBehaviour<InteractObjectController>.I;
        if (interact != null && interact.SelectedObject != null && ReferenceEquals(interact.SelectedObject, obj))
        {
            interact.SelectObject(null);
        }
    }

    /// <summary>
    /// The idle state of a field or house decides which of its actions show (harvest or buy
    /// water, collect or repair), so the action panel is rebuilt when the object is selected.
    /// </summary>
    public void HandleObjectIdleWorkStart(IIdleProductionObject obj)
    {
        ISelectableObject selectedObject = LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject;
        if (selectedObject != null && ReferenceEquals(selectedObject, obj))
        {
            LocalSingletonBehaviour<GameGUIManager>.I.ShowActions(selectedObject);
        }
    }

    /// <summary>
    /// Raised by the building slot once the next level of its building is in place.
    /// </summary>
    public void DoBuildingSuccessUpgrade(BuildingObjectController controller)
    {
        OnBuildingSuccessUpgrade?.Invoke(controller);
    }

    /// <summary>
    /// The town hall's maximum of workers; 0 while the level has no town hall.
    /// </summary>
    private int MaxWorkers
    {
        get
        {
            if (TownHallObjectBuildingController != null && TownHallObjectBuildingController.BaseBuildingObject is TownHallObject townHall)
            {
                return townHall.MaxWorkers;
            }
            return 0;
        }
    }

    /// <summary>
    /// The stock's entry of the type, added with 0 when the stock has none yet.
    /// </summary>
    private Resource GetStockResource(Resource.Types type)
    {
        List<Resource> stock = LocalSingletonBehaviour<GameResourceManager>.I.Resources;
        Resource stockResource = stock.Find(x => x.Type == type);
        if (stockResource == null)
        {
            stockResource = new Resource(type, 0);
            stock.Add(stockResource);
        }
        return stockResource;
    }

    private List<BaseObjectAction> CreateBuildActions(LevelSlot slot)
    {
        List<BaseObjectAction> buildActions = new List<BaseObjectAction>();
        foreach ((string objectName, int maxLevel) in slot.BuildActions)
        {
            BuildObjectAction buildAction = CreateBuildAction(objectName);
            buildAction.MaxLevel = maxLevel;
            buildActions.Add(buildAction);
        }
        return buildActions;
    }

    /// <summary>
    /// The BuildObjectAction subclasses by their ObjectName.
    /// </summary>
    private static readonly Dictionary<string, Type> BuildActionTypes = typeof(BuildObjectAction).Assembly.GetTypes()
        .Where(type => type.IsSubclassOf(typeof(BuildObjectAction)) && !type.IsAbstract)
        .ToDictionary(type => ((BuildObjectAction)Activator.CreateInstance(type)).ObjectName);

    /// <summary>
    /// A new build action of the building: the BuildObjectAction subclass with this ObjectName.
    /// Only buildings with a template in BuildingPrefabs are buildable, which leaves out the
    /// build actions of the other version's buildings.
    /// </summary>
    private BuildObjectAction CreateBuildAction(string objectName)
    {
        if (!BuildingPrefabs.Exists(x => x != null && x.ObjectName == objectName))
        {
            throw new InvalidOperationException($"No building template \"{objectName}\" in GameManager.BuildingPrefabs");
        }

        if (!BuildActionTypes.TryGetValue(objectName, out Type type))
        {
            throw new InvalidOperationException($"No build action class for \"{objectName}\"");
        }
        return (BuildObjectAction)Activator.CreateInstance(type);
    }

    /// <summary>
    /// One work action per trade of the level's data, ahead of the market's other actions.
    /// </summary>
    private void SetMarketTrades(MarketObject market, List<PlayerAction> trades)
    {
        List<BaseObjectAction> tradeActions = new List<BaseObjectAction>();
        foreach (PlayerAction trade in trades)
        {
            tradeActions.Add(new WorkMarketAction
            {
                BuildingObject = market,
                ResourcesToNeedTrade = ObjectCopier.Clone(trade.NeedResources),
                ResourcesToGiveTrade = ObjectCopier.Clone(trade.GiveResources)
            });
        }
        market.ObjectActions.InsertRange(0, tradeActions);
    }

    /// <summary>
    /// The cost and yield of the obstacle's break actions: the level's goods (levels.csv) with
    /// the crew of the action's config (actions.csv).
    /// </summary>
    private void SetObstacleResources(ObstacleObject obstacle, PlayerAction levelObstacle)
    {
        foreach (BreakObstacleAction breakAction in obstacle.ObjectActions.OfType<BreakObstacleAction>())
        {
            List<Resource> needResources = ObjectCopier.Clone(levelObstacle.NeedResources);
            needResources.AddRange(ConfigManager.Instance.GetPlayerAction(breakAction.Key).NeedResources);
            breakAction.SetOverrideNeedResources(needResources);
            breakAction.SetOverrideGiveResources(ObjectCopier.Clone(levelObstacle.GiveResources));
        }
    }
}
