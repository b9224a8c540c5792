/*
 * Sets up a cutting factory once its action list exists: it appends an upgrade action, four work
 * actions for levels 1 to 4, a repair action and a break action. While a work action is in use,
 * OnUseBegin and OnUseEnd switch the same Works flag on every animator in
 * cuttingFactoryAnimations, so the animation lasts as long as the work.
 */
using System.Linq;
using UnityEngine;

public class CuttingFactoryObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator[] cuttingFactoryAnimations;

    private System.Collections.Generic.List<BaseObjectAction> objectActions;

    public override System.Collections.Generic.List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // Expects objectActions to be assigned already. MaxLevel comes from this factory's own
        // BuildObjectAction when the list has one, and otherwise falls back to the current
        // Upgrade.
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;

        this.UpgradeBuildingAction = new UpgradeCuttingFactoryAction()
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };

        // Each ActionUgprade ties a work action to a level: WorkBuildingAction.Visible shows it
        // only once Upgrade reaches that number, and its key pads the level, so 3 gives
        // act_work_cutting_factory03.
        objectActions.AddRange(new System.Collections.Generic.List<BaseObjectAction>() 
        {
            this.UpgradeBuildingAction,
            new WorkCuttingFactoryAction()
            {
                BuildingObject = this,
                ActionUgprade = 1
            },
            new WorkCuttingFactoryAction()
            {
                BuildingObject = this,
                ActionUgprade = 2
            },
            new WorkCuttingFactoryAction()
            {
                BuildingObject = this,
                ActionUgprade = 3
            },
            new WorkCuttingFactoryAction()
            {
                BuildingObject = this,
                ActionUgprade = 4
            },
            new RepairCuttingFactoryAction()
            {
                BuildingObject = this
            },
            new BreakBuildingAction()
        });
    }   
    
    /// <summary>
    /// Reacts only to actions that are or derive from WorkBuildingAction; any other action leaves
    /// the sound and animators untouched.
    /// </summary>
    protected override void OnUseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            AudioWrapper.I.PlaySfx("work_cutting_factory");
            foreach (var animator in cuttingFactoryAnimations)
            {
                animator.SetBool("Works", true);
            }
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            foreach (var animator in cuttingFactoryAnimations)
            {
                animator.SetBool("Works", false);
            }
        }
    }
}
