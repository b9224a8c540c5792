/*
 * Defines the worker actions that clear obstacles. BreakObstacleAction reads its needed and given
 * resources only from two lists that callers hand in through setters; it does not look them up
 * anywhere. Four subclasses each fix the obstacle name and worker stage, and build a config key
 * from the obstacle's upgrade level. Callers must set ObstacleObject and both override lists
 * before Key, NeedResources, GiveResources or IconName is read, because those getters use them
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakObstacleAction : BreakObjectAction {
	
	/// <summary>
	/// Stored in the shared Metadata dictionary under "ObstacleObject". The getter returns null
	/// when the entry is missing or holds another type; the setter adds the entry or replaces it.
	/// </summary>
	public ObstacleObject ObstacleObject {
		get	{ if (Metadata.ContainsKey("ObstacleObject")) return (Metadata ["ObstacleObject"] as ObstacleObject); else return null;	}
		set { if (Metadata.ContainsKey("ObstacleObject")) Metadata["ObstacleObject"] = value; else Metadata.Add("ObstacleObject", value); }
	}
	
	List<Resource> overrideNeedResources;
	List<Resource> overrideGiveResources;

	/// <summary>
	/// These return only what the setters stored, so they stay null until SetOverrideNeedResources
	/// and SetOverrideGiveResources have run.
	/// </summary>
	public override List<Resource> NeedResources { get { return overrideNeedResources; } }
	public override List<Resource> GiveResources { get { return overrideGiveResources; } }
	public override string IconName 
	{ 
		get 
		{ 
			// The first given resource picks the icon: a first resource whose Type prints as Stone
			// gives "work_Stone". An empty list falls back to the generic destroy icon.
			if (GiveResources.Count > 0 )
				return string.Format("work_{0}", GiveResources[0].Type); 
			else
				return "icon_destroy"; 
		} 
	}

	//=========================================================================================
	public void SetOverrideNeedResources(List<Resource> needResources)
	{
		// The caller's list is kept by reference, so later changes to that list show up in
		// NeedResources.
		overrideNeedResources = needResources;
	}
	//=========================================================================================
	public void SetOverrideGiveResources(List<Resource> giveResources)
	{
		overrideGiveResources = giveResources;
	}

}

public class BreakObstacleBridgeAction : BreakObstacleAction
{
	/// <summary>
	/// {1:00} pads the obstacle's upgrade to two digits, so upgrade 3 yields
	/// "act_break_obst_bridge03". The bridge also ignores the resource-based icon and always shows
	/// the build icon.
	/// </summary>
	public override string Key { get { return string.Format("{0}{1:00}", "act_break_obst_bridge", ObstacleObject.Upgrade); } }
	public override string ObjectName { get { return "obst_bridge"; } }

	public override string IconName { get { return "icon_build"; } }
	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Build; } }
}

public class BreakObstacleChestAction : BreakObstacleAction
{
	public override string	Key { get { return string.Format("{0}{1:00}", "act_break_obst_chest", ObstacleObject.Upgrade); } }
	public override string		ObjectName { get { return "obst_chest"; } }

	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Dig; } }
}

public class BreakObstacleDryBushAction : BreakObstacleAction
{
	public override string	Key { get { return string.Format("{0}{1:00}", "act_break_obst_dry_bush", ObstacleObject.Upgrade); } }
	public override string 	ObjectName { get { return "obst_dry_bush"; } }

	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Cut; } }
}

public class BreakObstacleStoneAction : BreakObstacleAction
{
	public override string	Key { get { return string.Format("{0}{1:00}", "act_break_obst_stone", ObstacleObject.Upgrade); } }
	public override string		ObjectName { get { return "obst_stone"; } }

	public override BaseWorker.ActionStages ActionStage { get { return BaseWorker.ActionStages.Mine; } }
}
