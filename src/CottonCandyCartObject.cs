/*
 * Production building that adds its own upgrade, work, repair and break actions and runs a cotton
 * candy animation during work; OnUseBegin sets the "Works" flag that OnUseEnd clears, so each
 * begin needs a matching end.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CottonCandyCartObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator cottonCandyAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get => this.objectActions;
        set => this.objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // Reuses the MaxLevel of a build action for this same object name already in the list;
        // objectActions must be assigned before this runs.
        var buildBuildingAction = (BuildObjectAction)this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        // With no such build action the cap is the current Upgrade, so a level 2 cart gets
        // MaxLevel 2.
        this.UpgradeBuildingAction = new UpgradeCottonCandyCartAction()
        {
            BuildingObject = this,
            MaxLevel = buildBuildingAction == null ? this.Upgrade : buildBuildingAction.MaxLevel
        };

        // Appends seven actions to what the list already held: the upgrade, four work tiers with
        // ActionUgprade 1 to 4, a repair and a break.
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
                this.UpgradeBuildingAction,
                new WorkCottonCandyCartAction { BuildingObject = this, ActionUgprade = 1 },
                new WorkCottonCandyCartAction { BuildingObject = this, ActionUgprade = 2 },
                new WorkCottonCandyCartAction { BuildingObject = this, ActionUgprade = 3 },
                new WorkCottonCandyCartAction { BuildingObject = this, ActionUgprade = 4 },
                new RepairCottonCandyCartAction { BuildingObject = this },
                new BreakBuildingAction()
        });
    }

	/// <summary>
	/// Every work tier plays the work sound and starts the animation; non-work actions are ignored.
	/// </summary>
	protected override void OnUseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_cotton_candy_cart");

			this.cottonCandyAnimator.SetBool("Works", true);
        }
	}

	/// <summary>
	/// Resets the same "Works" flag that OnUseBegin set, so the animation stops once production ends.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
            this.cottonCandyAnimator.SetBool("Works", false);
        }
	}
}
