/*
 * Wheat field work action keyed by the field's current level, e.g. act_work_wheat_field02. It is
 * available once the field has grown, and it is listed only while the water-buying action is
 * hidden.
 */
using System.Linq;

public class WorkWheatFieldAction : WorkBuildingAction
{
    public override string Key => $"act_work_wheat_field{BuildingObject.Upgrade:00}";
    public override string ObjectName => "wheat_field";
    public override string IconName => "work_wheat";

    public override bool Available => ((BuildingObject as WheatFieldObject).Growed);

    public override bool Visible()
    {
        if (!((this.BuildingObject as WheatFieldObject).Growed))
        {
            return false;
        }

        return !BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterWheatFieldAction).Visible();
    }
}
