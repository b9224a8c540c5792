/*
 * Declares the upgrade actions. Each subclass names one building and forms its key as
 * "act_build_<name>" plus the next level in two digits. UpgradeBuildingAction supplies the Build
 * stage, the upgrade icon, the visibility check and the cost. The cost is read from ConfigManager
 * for the current key, cached together with that key, and reduced by the building-cost bonus on
 * every read. The linked BuildingObject and an optional MaxLevel are kept in Metadata and must be
 * set before Key, Visible or NeedResources is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeBakeryAction : UpgradeBuildingAction
{
	/// <summary>
	/// The key points at the next level: a bakery at Upgrade 2 looks up "act_build_bakery03". This
	/// is the same key scheme the build actions use for level 01.
	/// </summary>
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_bakery", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "bakery"; } }
}
//===============================================================================
public class UpgradeBankAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_bank", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "bank"; } }
}
//===============================================================================
public class UpgradeBarnAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_barn", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "barn"; } }
}
//===============================================================================
public class UpgradeBuildingAction : BaseObjectAction
{
	public override string IconName { get { return "icon_upgrade"; } }
	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Build; } }
	public BuildingObject BuildingObject
	{
		get	{ if (Metadata.ContainsKey("BuildingObject") ) return (Metadata["BuildingObject"] as BuildingObject); else return null; }
		set	{ if (Metadata.ContainsKey("BuildingObject")) Metadata ["BuildingObject"] = value; else Metadata.Add("BuildingObject", value); }
	}

	public override bool Visible()
	{
		// Requires an Upgrade above 0, which excludes -1 and 0, plus CanUpgrade and a next level
		// within MaxLevel. With the default MaxLevel of 1, Upgrade 1 gives 2 > 1, so the action
		// stays hidden until MaxLevel is set higher.
		return (BuildingObject.Upgrade > 0 && BuildingObject.CanUpgrade && (BuildingObject.Upgrade + 1) <= MaxLevel);
	}

	/// <summary>
	/// originalKey records which Key the cached originalResource was loaded for.
	/// </summary>
	List<Resource> originalResource;
	string originalKey;
	public override List<Resource> NeedResources
	{
		get
		{
			// Cached per key, so a reused instance reads the new level's cost once Key moves on.
			if (originalResource == null || originalKey != Key)
			{
				originalKey = Key;
				originalResource = ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
			}
			// The discount is applied to the list returned by ObjectCopier.Clone, not to the
			// cached originalResource.
			List<Resource> res = ObjectCopier.Clone(originalResource);
			foreach (var item in res) {
				// For example, a cost of 120 with a bonus of 25 gives 90, and a cost of 1 with a
				// bonus of 60 gives 0.4, which rounds to 0 before the clamp below.
				int c = Mathf.RoundToInt(item.Count * (1f - (GlobalSingletonBehaviour<GameBonusesManager>.I.GetBuildingCostBonusValue()/100f)));
				// Raises any result of 0 or below to 1, so every listed resource costs at least
				// one.
				c = Mathf.Clamp(c, 1, c);
				item.Count = c;
			}
			return res;
		}
	}

	public virtual int MaxLevel
	{
		get
		{
			// Defaults to 1 when unset. The value is unboxed with an int cast, so it must be
			// stored as an int.
			if (Metadata.ContainsKey("MaxLevel")) return (int)Metadata ["MaxLevel"]; else return 1;
		}
		set
		{
			if (Metadata.ContainsKey("MaxLevel")) Metadata ["MaxLevel"] = value; else Metadata.Add("MaxLevel", value);
		}
	}

}
//===============================================================================
public class UpgradeCheeseFactoryAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_cheese_factory", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "cheese_factory"; } }
}
//===============================================================================
public class UpgradeCloverFieldAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_clover_field", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "clover_field"; } }
}
//===============================================================================
public class UpgradeCuttingFactoryAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_cutting_factory", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "cutting_factory"; } }
}
//===============================================================================
public class UpgradeGemMineAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_gem_mine", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "gem_mine"; } }
}
//===============================================================================
public class UpgradeHouseAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_house", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "house"; } }
}
//===============================================================================
public class UpgradeJewelryWorkshopAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_jewelry_workshop", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "jewelry_workshop"; } }
}
//===============================================================================
public class UpgradeMilkFarmAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_milk_farm", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "milk_farm"; } }
}
//===============================================================================
public class UpgradeMillAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_mill", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "mill"; } }
}
//===============================================================================
public class UpgradeSheepFarmAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_sheep_farm", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "sheep_farm"; } }
}
//===============================================================================
public class UpgradeSpinningMillAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_spinning_mill", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "spinning_mill"; } }
}
//===============================================================================
public class UpgradeTownHallAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_town_hall", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "town_hall"; } }
}
//===============================================================================
public class UpgradeTradingPostAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_trading_post", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "trading_post"; } }
}
//===============================================================================
public class UpgradeWeavingFactoryAction : UpgradeBuildingAction
{
	public override string Key { get { return string.Format("{0}{1:00}", "act_build_weaving_factory", BuildingObject.Upgrade + 1); } }
	public override string ObjectName { get { return "weaving_factory"; } }
}
