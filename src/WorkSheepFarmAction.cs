/// <summary>
/// Sheep farm work action for one level; ActionUgprade 3 gives act_work_sheep_farm03.
/// </summary>
public class WorkSheepFarmAction : WorkBuildingAction
{
    public override string Key => $"act_work_sheep_farm{ActionUgprade:00}";
    public override string ObjectName => "sheep_farm";
    public override string IconName => "work_wool";

    public WorkSheepFarmAction()
    {
    }
}
