using System;
using System.Collections.Generic;

/// <summary>
/// Orders resources by unit cost, ascending unless Reverse is set.
/// </summary>
public class CostResourceComparer: IComparer<Resource>
{
    public bool Reverse { get; private set; }
    
    public CostResourceComparer(bool reverse)
    {
        Reverse = reverse;
    }
    
    public int Compare(Resource x, Resource y)
    {
        int xCost = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(x);
        int yCost = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(y);
            
        // A resource without a cost goes after every priced one, in either direction; those
        // without a cost count as equal among themselves.
        if (xCost == 0 || yCost == 0)
        {
            return (xCost == 0).CompareTo(yCost == 0);
        }
            
        if (!Reverse)
        {
            return xCost.CompareTo(yCost);
        }
        else
        {
            return yCost.CompareTo(xCost);
        }
    }
}
