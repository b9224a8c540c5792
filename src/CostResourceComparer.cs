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
        int x1 = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(x);
        int y1 = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(y);
            
        // A resource without a cost goes after every priced one, in either direction; those
        // without a cost count as equal among themselves.
        if (x1 == 0 || y1 == 0)
        {
            return (x1 == 0).CompareTo(y1 == 0);
        }
            
        if (!Reverse)
        {
            return x1.CompareTo(y1);
        }
        else
        {
            return y1.CompareTo(x1);
        }
    }
}
