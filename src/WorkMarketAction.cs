/*
 * Market trade action without fixed costs or rewards: NeedResources and GiveResources return the
 * lists stored in Metadata for the current trade, and both are null until set. The key follows the
 * market's current level, e.g. act_work_market01.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkMarketAction : WorkBuildingAction
{
    /// <summary>
    /// The setter replaces an existing Metadata entry or else adds one, so assigning twice never
    /// hits a duplicate key; ResourcesToGiveTrade works the same way.
    /// </summary>
    public List<Resource> ResourcesToNeedTrade
    {
        get
        {
            if (Metadata.ContainsKey("ResourcesToNeedTrade"))
            {
                return Metadata["ResourcesToNeedTrade"] as List<Resource>;
            }
            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ResourcesToNeedTrade"))
            {
                Metadata["ResourcesToNeedTrade"] = value;
            }
            else
            {
                Metadata.Add("ResourcesToNeedTrade", value);
            }
        }
    }

    public List<Resource> ResourcesToGiveTrade
    {
        get
        {
            if (Metadata.ContainsKey("ResourcesToGiveTrade"))
            {
                return Metadata["ResourcesToGiveTrade"] as List<Resource>;
            }
            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ResourcesToGiveTrade"))
            {
                Metadata["ResourcesToGiveTrade"] = value;
            }
            else
            {
                Metadata.Add("ResourcesToGiveTrade", value);
            }
        }
    }

    public override List<Resource> NeedResources => ResourcesToNeedTrade;
    public override List<Resource> GiveResources => ResourcesToGiveTrade;

    /// <summary>
    /// The icon follows the first item given out, so a Gem reward gives work_Gem. With an empty
    /// give list, a warning is logged and an empty name is returned.
    /// </summary>
    public override string IconName
    {
        get
        {
            if (GiveResources.Count > 0)
            {
                return $"work_{GiveResources[0].Type.ToString()}";
            }
            Debug.LogWarning($"No give item in market object");
            return string.Empty;
        }
    }
    public override string Key => $"act_work_market{BuildingObject.Upgrade:00}";
    public override string ObjectName => "market";
}
