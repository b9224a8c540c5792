/*
 * Trading post action whose cost joins the resources chosen to sell, kept in Metadata, with the
 * configured resources for the post's current level.
 */
using System.Collections.Generic;

public class WorkTradingPostAction : WorkBuildingAction
{
    /// <summary>
    /// Null until assigned; the setter replaces an existing Metadata entry or else adds one.
    /// </summary>
    public List<Resource> ResourcesToSell
    {
        get
        {
            if (Metadata.ContainsKey("ResourcesToSell"))
            {
                return Metadata["ResourcesToSell"] as List<Resource>;
            }
            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ResourcesToSell"))
            {
                Metadata["ResourcesToSell"] = value;
            }
            else
            {
                Metadata.Add("ResourcesToSell", value);
            }
        }
    }

    /// <summary>
    /// Puts the sell list first and the configured entries after it: selling Wool 3 with a
    /// configured Coin 1 gives Wool 3, then Coin 1.
    /// </summary>
    public override List<Resource> NeedResources
    {
        get
        {
            var resourcesBuy = ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
            var resourcesSell = ObjectCopier.Clone(ResourcesToSell);
            resourcesSell.AddRange(resourcesBuy);
            return resourcesSell;
        }
    }

    public override string Key => $"act_work_trading_post{BuildingObject.Upgrade:00}";
    public override string ObjectName => "trading_post";
    public override string IconName => "work_coin";
}
