/// <summary>
/// Gem mine work action; ActionUgprade 3 gives act_work_gem_mine03.
/// </summary>
public class WorkGemMineAction : WorkBuildingAction
{
    public override string Key => $"act_work_gem_mine{ActionUgprade:00}";
    public override string ObjectName => "gem_mine";
    public override string IconName => "work_gemrough";
}
