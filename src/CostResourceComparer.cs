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
            
        // Any resource without a cost counts as equal to everything, so it does not move relative
        // to others and the order is not a strict total one.
        if (x1 == 0 || y1 == 0)
        {
            return 0;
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
