/// <summary>
/// Cutting factory work action for one level; the key pads the level, e.g.
/// act_work_cutting_factory01.
/// </summary>
public class WorkCuttingFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_cutting_factory{ActionUgprade:00}";
    public override string ObjectName => "cutting_factory";
    public override string IconName => "work_gem";

    public WorkCuttingFactoryAction()
    {

    }
}
