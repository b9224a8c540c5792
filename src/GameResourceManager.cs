using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's stock and workers in a level, and the prices and kinds of resources.
/// </summary>
public class GameResourceManager : LocalSingletonBehaviour<GameResourceManager>
{
    /// <summary>
    /// The player's stock.
    /// </summary>
    public List<Resource> Resources = new List<Resource>();

    public List<BaseWorker> Workers = new List<BaseWorker>();

    public int StartWorkers;

    public int AdditionalWorkers;

    /// <summary>
    /// The storage room: the town hall's Capacity plus the Capacity of each barn.
    /// </summary>
    public int Capacity
    {
        get
        {
            int capacity = 0;
            BuildingObjectController townHallController = LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController;
            if (townHallController != null && townHallController.BaseBuildingObject is TownHallObject townHall)
            {
                capacity += townHall.Capacity;
            }
            foreach (BarnObject barn in LocalSingletonBehaviour<GameManager>.I.BarnObjects)
            {
                // A barn replaced by its next level is destroyed (Unity null) until it leaves
                // the list.
                if (barn != null)
                {
                    capacity += barn.Capacity;
                }
            }
            return capacity;
        }
    }

    /// <summary>
    /// The goods in stock that take room in the storage.
    /// </summary>
    public int StoredCount => GetStoredCount(Resources);

    /// <summary>
    /// The amount of one type in a list, summed over all its stacks.
    /// </summary>
    public int GetCountResource(Resource.Types type, List<Resource> resources)
    {
        int count = 0;
        foreach (Resource resource in resources)
        {
            if (resource.Type == type)
            {
                count += resource.Count;
            }
        }
        return count;
    }

    /// <summary>
    /// Whether storage has room for the resources.
    /// </summary>
    public bool CanAddResources(List<Resource> resources)
    {
        int incoming = GetStoredCount(resources);
        return incoming == 0 || StoredCount + incoming <= Capacity;
    }

    /// <summary>
    /// The coin price of one unit of the resource; 0 means it has no price.
    /// </summary>
    public int GetCostOfResourceUnit(Resource resource)
    {
        return ConfigManager.Instance.GetResourcePrice(resource.Type);
    }

    /// <summary>
    /// The total coin price of the resources.
    /// </summary>
    public int GetCostOfResources(List<Resource> resources)
    {
        int cost = 0;
        foreach (Resource resource in resources)
        {
            cost += GetCostOfResourceUnit(resource) * resource.Count;
        }
        return cost;
    }

    /// <summary>
    /// Whether the type is a raw resource that the trading post sells.
    /// </summary>
    public bool IsRawResource(Resource.Types type)
    {
        return ConfigManager.Instance.IsRawResource(type);
    }

    /// <summary>
    /// Whether the type takes room in the storage (coins and service resources do not).
    /// </summary>
    public bool IsStoredResource(Resource.Types type)
    {
        return ConfigManager.Instance.IsStoredResource(type);
    }

    private int GetStoredCount(List<Resource> resources)
    {
        int count = 0;
        foreach (Resource resource in resources)
        {
            if (IsStoredResource(resource.Type))
            {
                count += resource.Count;
            }
        }
        return count;
    }
}
