/// <summary>
/// Spinning mill work action for one level; ActionUgprade 1 gives act_work_spinning_mill01.
/// </summary>
public class WorkSpinningMillAction : WorkBuildingAction
{
    public override string Key => $"act_work_spinning_mill{ActionUgprade:00}";
    public override string ObjectName => "spinning_mill";
    public override string IconName => "work_yarn";

    public WorkSpinningMillAction()
    {

    }
}
