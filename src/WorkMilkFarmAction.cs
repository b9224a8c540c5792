/// <summary>
/// Milk farm work action for one level; ActionUgprade 1 gives act_work_milk_farm01.
/// </summary>
public class WorkMilkFarmAction : WorkBuildingAction
{
    public override string Key => $"act_work_milk_farm{ActionUgprade:00}";
    public override string ObjectName => "milk_farm";
    public override string IconName => "work_milk";

    public WorkMilkFarmAction()
    {

    }
}
