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
        throw new NotImplementedException("issue 3: whether the stock plus the resources (service resources aside) stays within the capacity of the barns");
    }

    /// <summary>
    /// The coin price of one unit of the resource; 0 means it has no price.
    /// </summary>
    public int GetCostOfResourceUnit(Resource resource)
    {
        throw new NotImplementedException("issue 3: return the configured coin price of one unit of the resource's type, 0 when it has none");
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
        throw new NotImplementedException("issue 3: whether the type is a sellable raw resource (a good with a price, not a service resource)");
    }
}
