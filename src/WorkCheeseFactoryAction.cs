/// <summary>
/// Cheese factory work action for one level; ActionUgprade 4 yields the key
/// act_work_cheese_factory04.
/// </summary>
public class WorkCheeseFactoryAction : WorkBuildingAction
{
    public override string Key => $"act_work_cheese_factory{ActionUgprade:00}";
    public override string ObjectName => "cheese_factory";
    public override string IconName => "work_cheese";

    public WorkCheeseFactoryAction()
    {

    }
}
