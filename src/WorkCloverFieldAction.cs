/*
 * Clover field work action keyed by the field's current level. It is available only once the field
 * has grown, and it is listed only while the water-buying action is hidden.
 */
using System.Linq;

public class WorkCloverFieldAction : WorkBuildingAction
{
    public override string Key => $"act_work_clover_field{BuildingObject.Upgrade:00}";
    public override string ObjectName => "clover_field";
    public override string IconName => "work_clover";

    public override bool Available => ((BuildingObject as CloverFieldObject).Growed);

    public override bool Visible()
    {
        if (!((this.BuildingObject as CloverFieldObject).Growed))
        {
            return false;
        }

        return !BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterCloverFieldAction).Visible();
    }
}
