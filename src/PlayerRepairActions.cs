/*
 * Declares the repair actions. RepairBuildingAction is the shared base: it uses the Build worker
 * stage, links to a BuildingObject through Metadata, and is offered only while that building's
 * Upgrade is -1. Each subclass fixes one building name and builds the config key
 * "act_repair_<name>01" with the upgrade icon. RepairHouseAction stands apart: it derives directly
 * from BaseObjectAction and decides visibility from coin use and the house's idle and coin state
 * instead of the upgrade value. BuildingObject must be assigned before Visible runs.
 */
using UnityEngine;

public class RepairBakeryAction : RepairBuildingAction
{
	/// <summary>
	/// Repair keys always use level 01, for example "act_repair_bakery01", whatever the building's
	/// current upgrade is.
	/// </summary>
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "bakery"; } }

}
//===============================================================================
public class RepairBankAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "bank"; } }

}
//===============================================================================
public class RepairBarnAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "barn"; } }

}
//===============================================================================
public class RepairBuildingAction : BaseObjectAction
{
	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Build; } }

	public BuildingObject BuildingObject
	{
		// A missing entry, or one holding another type, reads as null.
		get	{ if (Metadata.ContainsKey("BuildingObject") ) return (Metadata ["BuildingObject"] as BuildingObject); else return null; }
		set	{ if (Metadata.ContainsKey("BuildingObject")) Metadata ["BuildingObject"] = value; else Metadata.Add("BuildingObject", value); }
	}

	public override bool Visible()
	{
		// Only an Upgrade of exactly -1 shows the action; 0 or any higher level hides it. Equals
		// on an int compares values just like ==, and a null BuildingObject throws here.
		return (this.BuildingObject.Upgrade.Equals(-1));
	}
}
//===============================================================================
public class RepairCheeseFactoryAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "cheese_factory"; } }

}
//===============================================================================
public class RepairCuttingFactoryAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "cutting_factory"; } }

}
//===============================================================================
public class RepairGemMineAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "gem_mine"; } }

}
//===============================================================================
public class RepairHouseAction : BaseObjectAction
{

	/// <summary>
	/// Visible reads only CurrentCoinUse, which must be 0 or less for the action to appear.
	/// </summary>
	public int CurrentCoinUse;
	public int MaxCoinUse;

	/// <summary>
	/// Gives "act_repair_house01"; the key does not depend on the house's level.
	/// </summary>
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_build"; } }
	public override string ObjectName { get { return "house"; } }
	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Build; } }

	public BuildingObject BuildingObject
	{
		get	{ if (Metadata.ContainsKey("BuildingObject") ) return (Metadata["BuildingObject"] as BuildingObject); else return null; }
		set	{ if (Metadata.ContainsKey("BuildingObject")) Metadata ["BuildingObject"] = value; else Metadata.Add("BuildingObject", value); }
	}

	public override bool Visible()
	{
		// Shown when coin use is exhausted, no idle progress is running and no coins are ready.
		// BuildingObject must be a HouseObject, since the as cast gives null for any other type.
		return (CurrentCoinUse <= 0 && (BuildingObject as HouseObject).IdleProgress == null && !(BuildingObject as HouseObject).CoinReady);
	}
}
//===============================================================================
public class RepairJewelryWorkshopAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "jewelry_workshop"; } }
}
//===============================================================================
public class RepairMilkFarmAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "milk_farm"; } }
}
//===============================================================================
public class RepairMillAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "mill"; } }
}
//===============================================================================
public class RepairSheepFarmAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "sheep_farm"; } }

}
//===============================================================================
public class RepairSpinningMillAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "spinning_mill"; } }
}
//===============================================================================
public class RepairTradingPostAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "trading_post"; } }
}
//===============================================================================
public class RepairWeavingFactoryAction : RepairBuildingAction
{
	public override string Key { get { return string.Format("act_repair_{0}01", ObjectName); } }
	public override string IconName { get { return "icon_upgrade"; } }
	public override string ObjectName { get { return "weaving_factory"; } }

}
