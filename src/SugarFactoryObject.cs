/*
 * Sets up a sugar factory building with its own action list. It appends, in order, an upgrade
 * action, four work actions for upgrade levels one to four, a repair action and a break action.
 * Actions of type WorkBuildingAction play a work sound and set the conveyor animator's "Works"
 * flag when they begin; the flag is cleared when they end.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SugarFactoryObject : ProductionBuildingObject
{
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
		// This needs a list already assigned through ObjectActions. The upgrade cap is taken from
		// the matching build entry, or from Upgrade if there is none.
		var buildActionDB = (BuildObjectAction)this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
		this.UpgradeBuildingAction = new UpgradeSugarFactoryAction() { BuildingObject = this, MaxLevel = (buildActionDB == null ? Upgrade : buildActionDB.MaxLevel) };
		this.objectActions.AddRange(new List<BaseObjectAction>() { this.UpgradeBuildingAction,
			new WorkSugarFactoryAction() { BuildingObject = this, ActionUgprade = 1 },
			new WorkSugarFactoryAction() { BuildingObject = this, ActionUgprade = 2 },
			new WorkSugarFactoryAction() { BuildingObject = this, ActionUgprade = 3 },
			new WorkSugarFactoryAction() { BuildingObject = this, ActionUgprade = 4 },
			new RepairSugarFactoryAction() { BuildingObject = this }, new BreakBuildingAction() });
	}

	protected override void OnUseBegin(BaseObjectAction action)
	{
		// Only work actions start the sound and the animation. Upgrade, repair and break actions
		// pass through unchanged.
		if (action is WorkBuildingAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_sugar_factory");
			this.converyorAnimator.SetBool("Works", true);
		}
	}

	/// <summary>
	/// Clears the conveyor flag set in OnUseBegin for work actions.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			this.converyorAnimator.SetBool("Works", false);
		}
	}

}
