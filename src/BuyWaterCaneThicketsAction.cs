/*
 * Watering action for the cane thickets that keeps its building in Metadata under
 * "BuildingObject"; the getter gives null when the entry is missing, and the setter replaces an
 * existing entry rather than adding a duplicate key.
 */
using UnityEngine;

public class BuyWaterCaneThicketsAction : BaseObjectAction
{
    public int CurrentWater;

    public int MaxWater;

    public override string IconName => "work_water";

    public override string ObjectName => "cane_thickets";

    public override string Key => $"act_repair_cane_thickets{BuildingObject.Upgrade:00}";

    public BuildingObject BuildingObject
    {
        get
        {
            return Metadata.ContainsKey("BuildingObject") ? Metadata["BuildingObject"] as BuildingObject : null;
        }
        set
        {
            if (Metadata.ContainsKey("BuildingObject"))
                Metadata["BuildingObject"] = value;
            else
                Metadata.Add("BuildingObject", value);
        }
    }

    /// <summary>
    /// Shown only while water is zero or less, no IdleProgress is running and the thickets have not
    /// yet grown.
    /// </summary>
    public override bool Visible()
    {
        return this.CurrentWater <= 0 && (this.BuildingObject as CaneThicketsObject).IdleProgress == null && !(this.BuildingObject as CaneThicketsObject).Growed;
    }
}
