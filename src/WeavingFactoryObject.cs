/*
 * Sets up a production building that appends an upgrade action, four work actions (ActionUgprade 1
 * to 4), a repair action and a break action to its existing list. During a WorkBuildingAction it
 * plays a sound and sets every animator in the array to "Works".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RENDATIA;
using UnityEngine.Events;

public class WeavingFactoryObject : ProductionBuildingObject
{
	[SerializeField]
	private Animator[] weavingFactoryAnimators;
	
	private List<BaseObjectAction> objectActions;

	public override List<BaseObjectAction> ObjectActions
	{
		get { return objectActions; }
		set { objectActions = value; }
	}

	protected override void AddAdditionalActions()
	{
		// objectActions must be non-null here. Without a matching build action, MaxLevel falls
		// back to the current Upgrade.
		var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);

		UpgradeBuildingAction = new UpgradeWeavingFactoryAction
		{
			BuildingObject = this,
			MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
		};

		// AddRange appends, so any actions already in the list are kept.
		objectActions.AddRange(new List<BaseObjectAction>
		{
			UpgradeBuildingAction,
			
			new WorkWeavingFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 1
			},
			new WorkWeavingFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 2
			},
			new WorkWeavingFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 3
			},
			new WorkWeavingFactoryAction
			{
				BuildingObject = this,
				ActionUgprade = 4
			},
			
			new RepairWeavingFactoryAction
			{
				BuildingObject = this
			},
			new BreakBuildingAction()
		});
	}

	protected override void OnUseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_weaving_factory");

			foreach (var weavingFactoryAnimator in weavingFactoryAnimators)
			{
				weavingFactoryAnimator.SetBool("Works", true);
			}
		}
	}
   
	protected override void OnUseEnd(BaseObjectAction action)
	{
		// Only WorkBuildingAction resets the animators; the sound is not stopped here.
		if (action is WorkBuildingAction)
		{
			foreach (var weavingFactoryAnimator in weavingFactoryAnimators)
			{
				weavingFactoryAnimator.SetBool("Works", false);
			}
		}
	}
}
