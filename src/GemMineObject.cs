/*
 * Sets up a gem mine once its action list exists: it appends an upgrade action, four work actions
 * bound to levels 1 to 4, a repair action and a break action. A work action in use plays the mine
 * sound and sets Works on the truck animator, and the end of that action clears the flag again.
 */
using System.Linq;
using UnityEngine;

public class GemMineObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator truckAnimator;

    private System.Collections.Generic.List<BaseObjectAction> objectActions;

    public override System.Collections.Generic.List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // Needs objectActions assigned already; MaxLevel comes from this mine's BuildObjectAction
        // when the list has one, else it falls back to the current Upgrade.
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;

        this.UpgradeBuildingAction = new UpgradeGemMineAction()
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        // The mine is a ProductionBuildingObject, so WorkBuildingAction.Visible keeps work actions
        // above the current Upgrade hidden.
        objectActions.AddRange(new System.Collections.Generic.List<BaseObjectAction>() 
        {
            this.UpgradeBuildingAction,
            new WorkGemMineAction()
            {
                BuildingObject = this,
                ActionUgprade = 1
            },
            new WorkGemMineAction()
            {
                BuildingObject = this,
                ActionUgprade = 2
            },
            new WorkGemMineAction()
            {
                BuildingObject = this,
                ActionUgprade = 3
            },
            new WorkGemMineAction()
            {
                BuildingObject = this,
                ActionUgprade = 4
            },
            new RepairGemMineAction()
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
            AudioWrapper.I.PlaySfx("work_gem_mine");
            truckAnimator.SetBool("Works", true);
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            truckAnimator.SetBool("Works", false);
        }
    }
}
