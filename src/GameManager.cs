using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level: its state, the objects and building slots on the map, the level clock and the
/// changes of the player's stock.
/// </summary>
public class GameManager : LocalSingletonBehaviour<GameManager>
{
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

    public int LevelNumber { get; private set; }

    /// <summary>
    /// True while a finish or award panel is showing.
    /// </summary>
    public bool IsFinishPanel { get; set; }

    /// <summary>
    /// The effective duration of a job of the given configured duration.
    /// </summary>
    public float GetFinishActionDurationWork(float duration)
    {
        throw new NotImplementedException("issue 3: return the effective job duration for the action's configured duration");
    }

    public void AddScores(Vector3 position, int scores)
    {
        throw new NotImplementedException("issue 3: add the scores to the level's score and show them at the position");
    }

    /// <summary>
    /// Raises OnResourcesChanged with the player's current stock.
    /// </summary>
    public void DoResourcesChanged()
    {
        OnResourcesChanged?.Invoke(LocalSingletonBehaviour<GameResourceManager>.I.Resources);
    }

    /// <summary>
    /// Whether the player can afford the resources, workers included.
    /// </summary>
    public bool RequiredResourcesExistMaxCharacters(List<Resource> resources)
    {
        throw new NotImplementedException("issue 3: whether the stock holds every resource of the list, counting the town hall's maximum of workers for Worker");
    }

    /// <summary>
    /// Stores a worker's backpack in the player's stock.
    /// </summary>
    public void AddResources(List<Resource> resources, bool overdraw, BaseWorker worker)
    {
        throw new NotImplementedException("issue 3: add the resources to the stock (beyond the capacity when overdraw), raise OnResourcesAdded and the resources-changed notification");
    }

    public void TakeResources(List<Resource> resources, BaseInObject source)
    {
        throw new NotImplementedException("issue 3: take the resources from the stock for the source object and raise the resources-changed notification");
    }

    public void HireWorker()
    {
        throw new NotImplementedException("issue 3: hire one more worker (HiredWorkers) and raise the resources-changed notification");
    }

    public void HandleSuccessDestroyObject(BaseInObject obj)
    {
        throw new NotImplementedException("issue 3: remove the cleared object from the level's objects and raise OnObjectSuccessDestroy");
    }

    public void HandleObjectIdleWorkStart(IIdleProductionObject obj)
    {
        throw new NotImplementedException("issue 3: refresh what shows the idle production of the object (its idle progress started or ended)");
    }
}
