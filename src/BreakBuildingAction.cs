/// <summary>
/// A break action for buildings that needs no workers and uses the build icon.
/// </summary>
public class BreakBuildingAction : BreakObjectAction
{
    public override bool NeedWorkers => false;
    public override string Key => "act_break_building";
    public override string IconName => "icon_build";
}
