/*
 * House coin collection action keyed by the house level, e.g. act_work_house02. It runs only with
 * a coin ready and is listed only while the repair action is hidden.
 */
using System.Linq;

public class WorkHouseAction : WorkBuildingAction
{
    public override string Key => $"act_work_house{BuildingObject.Upgrade:00}";
    public override string ObjectName => "work_coin";
    public override string IconName => "work_coin";

    public override bool Available => ((BuildingObject as HouseObject).CoinReady);

    public override bool Visible()
    {
        if (!(BuildingObject as HouseObject).CoinReady) return false;

        return !BuildingObject.ObjectActions.FirstOrDefault(x => x is RepairHouseAction).Visible();
    }
}
