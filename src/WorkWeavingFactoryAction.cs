/// <summary>
/// Weaving factory work action for one level; ActionUgprade 2 gives act_work_weaving_factory02.
/// </summary>
public class WorkWeavingFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_weaving_factory{ActionUgprade:00}";
    public override string ObjectName => "weaving_factory";
    public override string IconName => "work_cloth";

    public WorkWeavingFactoryAction()
    {

    }
}
