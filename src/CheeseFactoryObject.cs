/*
 * Runs a cheese factory building on top of ProductionBuildingObject. AddAdditionalActions fills
 * the action list with an upgrade, one work action per level, a repair and a break action.
 * OnUseBegin and OnUseEnd start and stop the factory's work animation and sound around work
 * actions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheeseFactoryObject : ProductionBuildingObject
{
	[SerializeField]
	private Animator cheeseAnimator;

	/// <summary>
	/// Backing field for ObjectActions; AddAdditionalActions expects it to be assigned already,
	/// because it searches and appends to it.
	/// </summary>
	private List<BaseObjectAction> objectActions;

	public override List<BaseObjectAction> ObjectActions
	{
		get
		{
			return objectActions;
		}
		set
		{
			objectActions = value;
		}
	}

	protected override void AddAdditionalActions()
	{
		// The cast of a FirstOrDefault miss gives null, and in that case the upgrade's MaxLevel
		// falls back to the current Upgrade level.
		BuildObjectAction buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault((BaseObjectAction x) => x is BuildObjectAction && x.ObjectName == ObjectName);
		UpgradeBuildingAction = new UpgradeCheeseFactoryAction
		{
			BuildingObject = this,
			MaxLevel = ((buildObjectAction == null) ? Upgrade : buildObjectAction.MaxLevel)
		};
		// Each of levels 1 to 4 gets its own work action, so the list always gains seven entries.
		objectActions.AddRange(new BaseObjectAction[7]
		{
			UpgradeBuildingAction,
			new WorkCheeseFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 1
			},
			new WorkCheeseFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 2
			},
			new WorkCheeseFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 3
			},
			new WorkCheeseFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 4
			},
			new RepairCheeseFactoryAction
			{
				BuildingObject = this
			},
			new BreakBuildingAction()
		});
	}

	/// <summary>
	/// Only WorkBuildingAction uses play the work sound and set the animator's Works flag; other
	/// actions leave the animation alone.
	/// </summary>
	protected override void OnUseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_cheese_factory");
			cheeseAnimator.SetBool("Works", value: true);
		}
	}

	/// <summary>
	/// Clears the Works flag so the animation stops once the work use ends.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			cheeseAnimator.SetBool("Works", value: false);
		}
	}
}
