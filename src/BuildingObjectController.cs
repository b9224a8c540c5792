using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One building slot of the level: it holds the building standing on it, or the empty building
/// place when no building stands there.
/// </summary>
public class BuildingObjectController : MonoBehaviour
{
    /// <summary>
    /// The building on this slot; null while the slot is empty.
    /// </summary>
    public BuildingObject BaseBuildingObject;

    /// <summary>
    /// The building place of this slot.
    /// </summary>
    public BuildingPlace BuildingPlace;

    /// <summary>
    /// The build actions the level offers on this slot.
    /// </summary>
    private List<BaseObjectAction> buildActions = new List<BaseObjectAction>();

    private void Awake()
    {
        if (BuildingPlace == null)
        {
            BuildingPlace = GetComponentInChildren<BuildingPlace>(true);
        }
        if (BaseBuildingObject == null)
        {
            BaseBuildingObject = GetComponentInChildren<BuildingObject>(true);
        }

        if (BuildingPlace != null)
        {
            BuildingPlace.BuildingObjectController = this;
            BuildingPlace.OnBuilt += PutBuiltBuilding;
        }
        if (BaseBuildingObject != null)
        {
            TakeBuilding(BaseBuildingObject);
        }
        UpdatePlace();

        LocalSingletonBehaviour<GameManager>.I.BuildingObjectControllersObjects.Add(this);
    }

    private void OnDestroy()
    {
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.BuildingObjectControllersObjects.Remove(this);
        }
    }

    /// <summary>
    /// Gives the slot the level's build actions: the place offers them, and the building standing
    /// here at the level start gets its actions (its upgrade limit comes from its build action)
    /// and counts as built at the start. A building that starts broken (level -1) stays broken
    /// until it is repaired.
    /// </summary>
    public void SetActions(List<BaseObjectAction> buildActions)
    {
        this.buildActions = new List<BaseObjectAction>(buildActions);
        if (BuildingPlace != null)
        {
            BuildingPlace.SetActions(buildActions);
        }
        if (BaseBuildingObject != null)
        {
            GiveActions(BaseBuildingObject);
            if (BaseBuildingObject.Upgrade > 0)
            {
                BaseBuildingObject.OnBuildedAtStart();
            }
        }
    }

    /// <summary>
    /// An upgrade puts the next level in place; a repair arrives the same way with level 1.
    /// </summary>
    private void OnBuildingSuccessUpgrade(BuildingObject building, int level)
    {
        BuildingObject upgraded = PutBuilding(GetBuildingPrefab(building.ObjectName), level);
        upgraded.OnUpgradeAtGame();
        LocalSingletonBehaviour<GameManager>.I.DoBuildingSuccessUpgrade(this);
    }

    /// <summary>
    /// The building is broken: it goes, and the place stays for a new building.
    /// </summary>
    private void OnBuildingPreSuccessDestroy(BuildingObject building)
    {
        building.IsDestroying = true;
        RemoveBuilding();
        SetRebuild(false);
        UpdatePlace();
    }

    /// <summary>
    /// A building was built on the place, or the building was rebuilt into another one: the new
    /// one stands on the slot at level 1.
    /// </summary>
    private void PutBuiltBuilding(string actionKey)
    {
        BuildObjectAction buildAction = buildActions.OfType<BuildObjectAction>().First(x => x.Key == actionKey);
        BuildingObject built = PutBuilding(GetBuildingPrefab(buildAction.ObjectName), 1);
        SetRebuild(false);
        built.OnBuildedAtGame();
    }

    /// <summary>
    /// Replaces the slot's building by a new copy of the template at the level, where the old
    /// building (or the place) stood, named after the slot; it is selected if the old building or
    /// the place was.
    /// </summary>
    private BuildingObject PutBuilding(BuildingObject prefab, int level)
    {
        BuildingObject old = BaseBuildingObject;
        Vector3 position = old != null ? old.transform.position : BuildingPlace != null ? BuildingPlace.transform.position : transform.position;
        ISelectableObject selected = LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject;
        bool wasSelected = selected != null && (ReferenceEquals(selected, old) || ReferenceEquals(selected, BuildingPlace));

        RemoveBuilding();

        BuildingObject building = Instantiate(prefab, position, Quaternion.identity, transform);
        // The copy keeps the slot's name, as the building placed on it in the scene has.
        building.name = name;
        building.Upgrade = level;
        TakeBuilding(building);
        GiveActions(building);
        UpdatePlace();

        if (wasSelected)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(building);
        }
        return building;
    }

    private void TakeBuilding(BuildingObject building)
    {
        BaseBuildingObject = building;
        building.BuildingObjectController = this;
        building.OnSuccessUpgrade += OnBuildingSuccessUpgrade;
        building.PreSuccessDestroy += OnBuildingPreSuccessDestroy;
        building.OnBuilt += PutBuiltBuilding;
        if (building is TownHallObject)
        {
            LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController = this;
        }
    }

    /// <summary>
    /// The building leaves the slot, and GameManager's barns and trading posts with it; it is
    /// destroyed at the end of the frame, so the job that ended it still finishes on it.
    /// </summary>
    private void RemoveBuilding()
    {
        BuildingObject building = BaseBuildingObject;
        if (building == null)
        {
            return;
        }
        building.OnSuccessUpgrade -= OnBuildingSuccessUpgrade;
        building.PreSuccessDestroy -= OnBuildingPreSuccessDestroy;
        building.OnBuilt -= PutBuiltBuilding;
        BaseBuildingObject = null;
        LocalSingletonBehaviour<GameManager>.I.BarnObjects.Remove(building as BarnObject);
        LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Remove(building as TradingPostObject);
        Destroy(building.gameObject);
    }

    /// <summary>
    /// The place shows only while no building stands on the slot.
    /// </summary>
    private void UpdatePlace()
    {
        if (BuildingPlace != null)
        {
            BuildingPlace.gameObject.SetActive(BaseBuildingObject == null);
        }
    }

    /// <summary>
    /// Turns the slot's rebuild (the place's cancel action) on or off.
    /// </summary>
    public void SetRebuild(bool rebuild)
    {
        if (BuildingPlace != null)
        {
            foreach (CancelRebuildAction cancelRebuildAction in BuildingPlace.ObjectActions.OfType<CancelRebuildAction>())
            {
                cancelRebuildAction.Rebuild = rebuild;
            }
        }
    }

    /// <summary>
    /// The building's upgrade limit is the max level of its build action on the slot (kept when
    /// the slot offers none), then it gets its actions.
    /// </summary>
    private void GiveActions(BuildingObject building)
    {
        BuildObjectAction buildAction = buildActions.OfType<BuildObjectAction>().FirstOrDefault(x => x.ObjectName == building.ObjectName);
        if (buildAction != null)
        {
            building.MaxUpgrade = buildAction.MaxLevel;
        }
        building.SetActions(CopyBuildActions());
    }

    /// <summary>
    /// The building gets its own copies of the build actions: a build action shows only where it
    /// targets the place (BuildObjectAction.Visible), and each SetActions points the actions it is
    /// given at its own object.
    /// </summary>
    private List<BaseObjectAction> CopyBuildActions()
    {
        List<BaseObjectAction> copies = new List<BaseObjectAction>();
        foreach (BaseObjectAction buildAction in buildActions)
        {
            BaseObjectAction copy = (BaseObjectAction)Activator.CreateInstance(buildAction.GetType());
            copy.Metadata = new Dictionary<string, object>(buildAction.Metadata);
            copies.Add(copy);
        }
        return copies;
    }

    private static BuildingObject GetBuildingPrefab(string objectName)
    {
        return LocalSingletonBehaviour<GameManager>.I.BuildingPrefabs.First(x => x.ObjectName == objectName);
    }
}
