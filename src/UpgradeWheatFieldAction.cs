/// <summary>
/// Wheat field upgrade action keyed by the next level: at Upgrade 2 the key is
/// act_build_wheat_field03.
/// </summary>
public class UpgradeWheatFieldAction : UpgradeBuildingAction
{
    public override string Key => $"act_build_wheat_field{BuildingObject.Upgrade + 1:00}";
    public override string ObjectName => "wheat_field";

    public UpgradeWheatFieldAction()
    {

    }
}
