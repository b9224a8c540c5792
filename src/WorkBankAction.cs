/// <summary>
/// Bank work action whose key pads the action level to two digits, e.g. act_work_bank01.
/// </summary>
public class WorkBankAction : WorkBuildingAction
{
    public override string Key => $"act_work_bank{ActionUgprade:00}";
    public override string ObjectName => "bank";
    public override string IconName => "work_coin";
    public WorkBankAction()
    {

    }
}
