/*
 * Production building that registers its upgrade, four work tiers, repair and break actions and
 * drives three animators (apple, handle and juice) in step during work. All three share the
 * "Works" flag and are switched together on begin and end.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JuicerObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator appleAnimator;

    [SerializeField]
    private Animator handleAnimator;

    [SerializeField]
    private Animator juiceAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get => this.objectActions;
        set => this.objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // Copies MaxLevel from a build action with the same object name already in objectActions,
        // which must be non-null here.
        var buildBuildingAction = (BuildObjectAction)this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        // If none is found, MaxLevel equals the current Upgrade, so a level 1 juicer gets MaxLevel
        // 1.
        this.UpgradeBuildingAction = new UpgradeJuicerAction()
        {
            BuildingObject = this,
            MaxLevel = buildBuildingAction == null ? this.Upgrade : buildBuildingAction.MaxLevel
        };

        // Added in order after the existing entries: upgrade, work tiers 1 to 4, repair, then
        // break.
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
                this.UpgradeBuildingAction,
                new WorkJuicerAction { BuildingObject = this, ActionUgprade = 1 },
                new WorkJuicerAction { BuildingObject = this, ActionUgprade = 2 },
                new WorkJuicerAction { BuildingObject = this, ActionUgprade = 3 },
                new WorkJuicerAction { BuildingObject = this, ActionUgprade = 4 },
                new RepairJuicerAction { BuildingObject = this },
                new BreakBuildingAction()
        });
    }

	protected override void OnUseBegin(BaseObjectAction action)
	{
		// Only work actions trigger the sound and animations; upgrade, repair and break pass
		// through untouched.
		if (action is WorkBuildingAction)
		{
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_juicer_house");

            this.appleAnimator.SetBool("Works", true);
			this.handleAnimator.SetBool("Works", true);
			this.juiceAnimator.SetBool("Works", true);
		}
	}

	/// <summary>
	/// Each animator switched on in OnUseBegin must be switched off here, or it keeps looping after
	/// work ends.
	/// </summary>
	protected override void OnUseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			this.appleAnimator.SetBool("Works", false);
			this.handleAnimator.SetBool("Works", false);
			this.juiceAnimator.SetBool("Works", false);
		}
	}
}
