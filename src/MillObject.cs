/*
 * Gives a mill its production actions and turns its blade and optional wheel animations on while
 * work runs. AddAdditionalActions appends an upgrade action, four work tiers, a repair action and
 * a break action to the existing list. OnUseBegin and OnUseEnd are called by the base Use
 * coroutine around the timed phase and toggle the Works flags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MillObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator bladeAnimator;

    [SerializeField]
    private Animator wheelAnimator;

    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }

    protected override void AddAdditionalActions()
    {
        // ObjectActions must already be set when this runs, since it is both searched and
        // extended.
        var buildAction = (BuildObjectAction)ObjectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        // Without a matching build action, the upgrade cap falls back to the current Upgrade
        // level.
        UpgradeBuildingAction = new UpgradeMillAction() { BuildingObject = this, MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel };
        ObjectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkMillAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkMillAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkMillAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkMillAction() { BuildingObject = this, ActionUgprade = 4 },
            new RepairMillAction() { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_mill");
            bladeAnimator.SetBool("Works", true);
            // The wheel animator may be left unassigned, so both hooks check it for null; the
            // blade animator gets no such check.
            if (wheelAnimator != null)
            {
                wheelAnimator.SetBool("Works", true);
            }
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            bladeAnimator.SetBool("Works", false);
            if (wheelAnimator != null)
            {
                wheelAnimator.SetBool("Works", false);
            }
        }
    }
}
