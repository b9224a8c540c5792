/// <summary>
/// Jewelry workshop work action for one level; ActionUgprade 2 gives act_work_jewelry_workshop02.
/// </summary>
public class WorkJewelryWorkshopAction : WorkBuildingAction
{
    public override string Key => $"act_work_jewelry_workshop{ActionUgprade:00}";
    public override string ObjectName => "jewelry_workshop";
    public override string IconName => "work_jewelry";

    public WorkJewelryWorkshopAction()
    {

    }
}
