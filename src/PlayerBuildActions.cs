/*
 * Declares the placement actions. Each Build...Action names one building kind and derives its
 * config key ("act_build_<name>01") and icon from that name. They sit on BuildObjectAction, which
 * reads the base cost from ConfigManager, discounts it by the building-cost bonus and decides
 * visibility from the targeted building place. The file also holds watering actions for wheat and
 * clover fields, two cancel actions that run without workers, and an action that opens the trading
 * sell panel. Settings such as the target, max level, linked building and rebuild flag live in the
 * inherited Metadata dictionary under fixed string keys, so their setters must run before Visible
 * or Key reads them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildBakeryAction : BuildObjectAction
{
	/// <summary>
	/// With ObjectName "bakery" this gives the config key "act_build_bakery01" and the icon
	/// "build_bakery". A build action always uses level 01.
	/// </summary>
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "bakery"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildBankAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "bank"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildBarnAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "barn"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildCheeseFactoryAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "cheese_factory"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildCloverFieldAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "clover_field"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildCuttingFactoryAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "cutting_factory"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildGemMineAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "gem_mine"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildHouseAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "house"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildJewelryWorkshopAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "jewelry_workshop"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildMilkFarmAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "milk_farm"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildMillAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "mill"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildObjectAction : BaseObjectAction
{
	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Build; } }

	/// <summary>
	/// Filled from config on the first read and never refreshed. This holds because each build
	/// subclass has a constant Key.
	/// </summary>
	List<Resource> originalResource;
	public override List<Resource> NeedResources
	{
		get
		{
			if (originalResource == null)
				originalResource = ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
			// The discount is applied to the list returned by ObjectCopier.Clone, not to
			// originalResource, and each read applies the bonus value current at that moment.
			List<Resource> res = ObjectCopier.Clone(originalResource);
			foreach (var item in res) {
				// The bonus is a percentage off the count. For example, a count of 50 with a bonus
				// of 10 gives 50 * 0.9 = 45, and a count of 3 with a bonus of 20 gives 2.4, which
				// rounds to 2.
				int c = Mathf.RoundToInt(item.Count * (1f - (GlobalSingletonBehaviour<GameBonusesManager>.I.GetBuildingCostBonusValue()/100f)));
				// Clamp with min 1 and max c leaves any c of 1 or more unchanged and turns 0 or a
				// negative value into 1, so a bonus of 100 or more still costs one of each
				// resource.
				c = Mathf.Clamp(c, 1, c);
				item.Count = c;
			}
			return res;
		}
	}

	/// <summary>
	/// The target comes from Metadata. Visible treats a null target, or any target that is not a
	/// BuildingPlace, as a reason to hide the action.
	/// </summary>
	public BaseInObject TargetObject
	{
		get	{ if (Metadata.ContainsKey("TargetObject")) return (Metadata ["TargetObject"] as BaseInObject); else return null; }
		set	{ if (Metadata.ContainsKey("TargetObject")) Metadata ["TargetObject"] = value; else Metadata.Add("TargetObject", value); }
	}

	public virtual int MaxLevel
	{
		// Defaults to 1 when unset. The stored value is unboxed with an int cast, so it must be
		// stored as an int.
		get	{ if (Metadata.ContainsKey("MaxLevel")) return (int)Metadata ["MaxLevel"]; else return 1; }
		set	{ if (Metadata.ContainsKey("MaxLevel")) Metadata ["MaxLevel"] = value; else Metadata.Add("MaxLevel", value); }
	}

	public override bool Visible()
	{
		BuildingPlace buildingPlace = TargetObject as BuildingPlace;

		if (buildingPlace == null)
			return false;

		BuildingObject buildingObject = buildingPlace.BuildingObjectController.BaseBuildingObject;

		// An empty place offers every build action.
		if (buildingObject == null)
			return true;

		// A place already holding a building shows only the build actions for other kinds. A place
		// with a "mill" shows BuildBakeryAction but hides BuildMillAction.
		return (buildingObject.ObjectName != ObjectName);
	}
}
//===============================================================================
public class BuildSheepFarmAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "sheep_farm"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildSpinningMillAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "spinning_mill"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildTownHallAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "town_hall"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildTradingPostAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
    public override string ObjectName { get { return "trading_post"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildWeavingFactoryAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
    public override string ObjectName { get { return "weaving_factory"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }
}
//===============================================================================
public class BuildWheatFieldAction : BuildObjectAction
{
	public override string Key { get { return string.Format("act_build_{0}01", ObjectName); } }
	public override string ObjectName { get { return "wheat_field"; } }
	public override string IconName { get { return string.Format("build_{0}", ObjectName); } }

}
//===============================================================================
public class BuyWaterCloverFieldAction : BaseObjectAction
{
	/// <summary>
	/// Visible requires CurrentWater to be 0 or less before the refill is offered.
	/// </summary>
	public int CurrentWater;
	public int MaxWater;

	public override string IconName { get { return "work_water"; } }
	public override string ObjectName { get { return "clover_field"; } }
	public override string Key
	{
		// The key follows the field's upgrade, so upgrade 2 gives "act_repair_clover_field02".
		// BuildingObject must be set before Key is read.
		get { return string.Format("{0}{1:00}", "act_repair_clover_field", BuildingObject.Upgrade); }
	}

	public BuildingObject BuildingObject
	{
		get	{ if (Metadata.ContainsKey("BuildingObject")) return (Metadata ["BuildingObject"] as BuildingObject); else return null; }
		set	{ if (Metadata.ContainsKey("BuildingObject")) Metadata ["BuildingObject"] = value; else Metadata.Add("BuildingObject", value); }
	}

	public override bool Visible()
	{
		// Shown only when the water is used up, no idle progress is running and the field has not
		// grown. BuildingObject must be a CloverFieldObject, because the as cast gives null for
		// any other type and the member access then throws.
		return (CurrentWater <= 0 && (BuildingObject as CloverFieldObject).IdleProgress == null && !(BuildingObject as CloverFieldObject).Growed);
	}
}
//===============================================================================
public class BuyWaterWheatFieldAction : BaseObjectAction
{
	public int CurrentWater;
	public int MaxWater;

	public override string IconName { get { return "work_water"; } }
	public override string ObjectName { get { return "wheat_field"; } }
	public override string Key
	{
		get { return string.Format("{0}{1:00}", "act_repair_wheat_field", BuildingObject.Upgrade); }
	}

	public BuildingObject BuildingObject
	{
		get	{ if (Metadata.ContainsKey("BuildingObject")) return (Metadata ["BuildingObject"] as BuildingObject); else return null; }
		set	{ if (Metadata.ContainsKey("BuildingObject")) Metadata ["BuildingObject"] = value; else Metadata.Add("BuildingObject", value); }
	}

	public override bool Visible()
	{
		// Same rule as the clover field, except that BuildingObject must be a WheatFieldObject.
		return (CurrentWater <= 0 && (BuildingObject as WheatFieldObject).IdleProgress == null && !(BuildingObject as WheatFieldObject).Growed);
	}
}
//===============================================================================
public class CancelFullStorageAction : BaseObjectAction
{
	/// <summary>
	/// Runs without assigning workers and is offered on every check.
	/// </summary>
	public override bool NeedWorkers { get { return false; } }
	public override bool Visible() { return true; }
	
	public override string IconName { get { return "icon_cancel"; } }
}
//===============================================================================
public class CancelRebuildAction : BaseObjectAction
{
	public override bool NeedWorkers { get { return false; } }

	public bool Rebuild
	{
		// A missing entry reads as false, so the action stays hidden until Rebuild has been set to
		// true.
		get	{ return (Metadata.ContainsKey("Rebuild") && (bool)Metadata["Rebuild"]); }
		set	{ if (Metadata.ContainsKey("Rebuild")) Metadata["Rebuild"] = value; else Metadata.Add("Rebuild", value); }
	}

	public override bool Visible()
	{
		return Rebuild;
	}

	public override string IconName { get { return "icon_cancel"; } }
}
//===============================================================================
public class OpenPanelSellAction : WorkBuildingAction
{
	/// <summary>
	/// The Key is a fixed string, not built from ObjectName or from a level like the other actions
	/// here.
	/// </summary>
	public override bool NeedWorkers { get { return true; } }
	public override bool HandleActionNoWorkers { get { return true; } }
	public override string Key { get { return "act_open_trading_sell_panel"; } }
	public override string IconName { get { return "icon_sell"; } }
	public override string ObjectName { get { return "trade_post"; } }
}
