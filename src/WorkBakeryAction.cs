/// <summary>
/// Bakery work action for one level; ActionUgprade 2 gives the key act_work_bakery02.
/// </summary>
public class WorkBakeryAction : WorkBuildingAction
{
    public override string Key => $"act_work_bakery{ActionUgprade:00}";
    public override string ObjectName => "bakery";
    public override string IconName => "work_bread";

    public WorkBakeryAction()
    {

    }
}
