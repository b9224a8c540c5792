/// <summary>
/// Mill work action; ActionUgprade 2 gives act_work_mill02.
/// </summary>
public class WorkMillAction : WorkBuildingAction
{
    public override string Key => $"act_work_mill{ActionUgprade:00}";
    public override string ObjectName => "mill";
    public override string IconName => "work_flour";
}
