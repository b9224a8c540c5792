/*
 * Production building that registers its upgrade, work, repair and break actions and animates a
 * bow knot while a work action is in use.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftFactoryObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator bowKnotAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get => this.objectActions;
        set => this.objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // MaxLevel comes from the matching build action for this object name, found in the list,
        // which must already be set.
        var buildBuildingAction = (BuildObjectAction)this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        // Falling back to Upgrade means a level 4 factory with no build action gets MaxLevel 4.
        this.UpgradeBuildingAction = new UpgradeGiftFactoryAction()
        {
            BuildingObject = this,
            MaxLevel = buildBuildingAction == null ? this.Upgrade : buildBuildingAction.MaxLevel
        };

        // The four work actions share this building and differ only by ActionUgprade, which sets
        // each one's key suffix.
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
                this.UpgradeBuildingAction,
                new WorkGiftFactoryAction { BuildingObject = this, ActionUgprade = 1 },
                new WorkGiftFactoryAction { BuildingObject = this, ActionUgprade = 2 },
                new WorkGiftFactoryAction { BuildingObject = this, ActionUgprade = 3 },
                new WorkGiftFactoryAction { BuildingObject = this, ActionUgprade = 4 },
                new RepairGiftFactoryAction { BuildingObject = this },
                new BreakBuildingAction()
        });
    }

	protected override void OnUseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_gift_factory");

			this.bowKnotAnimator.SetBool("Works", true);
        }
	}

	/// <summary>
	/// Clears the flag set in OnUseBegin so the bow knot stops after work.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			this.bowKnotAnimator.SetBool("Works", false);
        }
	}
}
