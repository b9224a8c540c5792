/*
 * A production building that appends its own actions to its action list: an upgrade action, four
 * work actions for tiers 1 to 4, a repair action and a break action. Starting a work action plays
 * the bakery work sound.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class BakeryObject : ProductionBuildingObject
{
    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get { return this.objectActions; }
        set { this.objectActions = value; }
    }

    protected override void AddAdditionalActions()
    {
        var buildAction =
            this.objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName) as
                BuildObjectAction;
        // MaxLevel comes from the build action whose ObjectName matches this building. If there is
        // no such action, it falls back to the current Upgrade, e.g. 2 for a level-2 bakery.
        this.UpgradeBuildingAction = new UpgradeBakeryAction()
            { BuildingObject = this, MaxLevel = buildAction == null ? this.Upgrade : buildAction.MaxLevel };

        // objectActions must already be assigned before this runs, because AddRange is called on
        // it directly.
        this.objectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkBakeryAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkBakeryAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkBakeryAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkBakeryAction() { BuildingObject = this, ActionUgprade = 4 },
            new RepairBakeryAction() { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        // The check is by base type, so any WorkBuildingAction plays the sound.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_bakery");
        }
    }
}
