/*
 * Gives a production building its jewelry workshop actions and runs one animator while work is
 * under way. AddAdditionalActions appends an upgrade action, four work tiers, a repair action and
 * a break action to the existing action list. OnUseBegin and OnUseEnd are called by the base Use
 * coroutine around the timed phase and switch the animator's Works flag on and off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JewelryWorkshopObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator jewelryAnimator;

    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }

    protected override void AddAdditionalActions()
    {
        // ObjectActions must already hold a list here, because it is searched for the build action
        // and then appended to.
        var buildAction = (BuildObjectAction)ObjectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        // When no build action matches this ObjectName, the current Upgrade level is used as
        // MaxLevel instead of the build action's cap.
        UpgradeBuildingAction = new UpgradeJewelryWorkshopAction() { BuildingObject = this, MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel};
        ObjectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkJewelryWorkshopAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkJewelryWorkshopAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkJewelryWorkshopAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkJewelryWorkshopAction() { BuildingObject = this, ActionUgprade = 4 },
            new RepairJewelryWorkshopAction() { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        // Only actions deriving from WorkBuildingAction start the sound and animation; other
        // action types pass through unchanged.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_jewelry_workshop");
            jewelryAnimator.SetBool("Works", true);
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            jewelryAnimator.SetBool("Works", false);
        }
    }
}
