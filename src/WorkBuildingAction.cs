/// <summary>
/// Base for work actions, keeping the building in Metadata under BuildingObject; the setter
/// replaces an existing entry, and the getter returns null when none is set. Production buildings
/// and banks show each level's action once Upgrade reaches ActionUgprade, and any other building
/// shows its action whenever Upgrade is above 0.
/// </summary>
public class WorkBuildingAction : BaseObjectAction
{
    public BuildingObject BuildingObject
    {
        get
        {
            if (Metadata.ContainsKey("BuildingObject"))
            {
                return Metadata["BuildingObject"] as BuildingObject;
            }
            return null;
        }
        set
        {
            if (Metadata.ContainsKey("BuildingObject"))
            {
                Metadata["BuildingObject"] = value;
            }
            else
            {
                Metadata.Add("BuildingObject", value);
            }
        }
    }

    public override string IconName => "icon_work";

    public override BaseWorker.ActionStages ActionStage => BaseWorker.ActionStages.Cut;

    public override bool Visible()
    {
        if (BuildingObject is ProductionBuildingObject || BuildingObject is BankObject)
        {
            return BuildingObject.Upgrade >= ActionUgprade;
        }
        else
        {
            return BuildingObject.Upgrade > 0;
        }
    }

    public override bool WorkersVisible => false;
    public int ActionUgprade { get; set; }
}
