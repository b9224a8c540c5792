/*
 * Sets up a production building that keeps its own action list. Setup appends, in order, an
 * upgrade action, four work actions for upgrade levels one to four, a repair action and a break
 * action. When an action of type WorkBuildingAction begins, a work sound plays and both the
 * squirrel and conveyor animators get their "Works" flag set; when it ends, both flags are
 * cleared.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SquirrelHouseObject : ProductionBuildingObject
{
	[SerializeField]
	private Animator squirrelAnimator;
	[SerializeField]
	private Animator converyorAnimator;

	private List<BaseObjectAction> objectActions;

	public override List<BaseObjectAction> ObjectActions
	{
		get
		{
			return this.objectActions;
		}

		set
		{
			this.objectActions = value;
		}
	}

	protected override void AddAdditionalActions()
	{
		// The ObjectActions setter must have assigned a list before this runs, because it is used
		// directly. The upgrade cap comes from the build entry for this object's name; if no such
		// entry exists, Upgrade is used.
		var buildActionDB = (BuildObjectAction)this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
		this.UpgradeBuildingAction = new UpgradeSquirrelHouseAction() { BuildingObject = this, MaxLevel = (buildActionDB == null ? Upgrade : buildActionDB.MaxLevel) };
		this.objectActions.AddRange(new List<BaseObjectAction>() { this.UpgradeBuildingAction,
			new WorkSquirrelHouseAction() { BuildingObject = this, ActionUgprade = 1 },
			new WorkSquirrelHouseAction() { BuildingObject = this, ActionUgprade = 2 },
			new WorkSquirrelHouseAction() { BuildingObject = this, ActionUgprade = 3 },
			new WorkSquirrelHouseAction() { BuildingObject = this, ActionUgprade = 4 },
			new RepairSquirrelHouseAction() { BuildingObject = this }, new BreakBuildingAction() });
	}

	protected override void OnUseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_squirrel_house");
			this.squirrelAnimator.SetBool("Works", true);
			this.converyorAnimator.SetBool("Works", true);
		}
	}

	/// <summary>
	/// This mirrors OnUseBegin. It clears the same two animator flags, so the animation stops when
	/// the work action ends.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			this.squirrelAnimator.SetBool("Works", false);
			this.converyorAnimator.SetBool("Works", false);
		}
	}
}
