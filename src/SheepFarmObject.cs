/*
 * Adds the sheep farm's actions to a production building and animates its sheep.
 * AddAdditionalActions appends an upgrade action, four work tiers, a repair action and a break
 * action. OnUseBegin and OnUseEnd set every sheep animator's Works flag around a work action. A
 * coroutine started on enable keeps choosing random idle poses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SheepFarmObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator[] sheepAnimators;

    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }

    private void OnEnable()
    {
        // A new idle coroutine starts on each enable, because Unity stops coroutines when the
        // GameObject is deactivated.
        StartCoroutine(SheepRndWorker());
    }

    protected override void AddAdditionalActions()
    {
        var buildAction = (BuildObjectAction)ObjectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        // When no build action matches this ObjectName, the current Upgrade level serves as
        // MaxLevel.
        UpgradeBuildingAction = new UpgradeSheepFarmAction() { BuildingObject = this, MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel };
        ObjectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkSheepFarmAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkSheepFarmAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkSheepFarmAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkSheepFarmAction() { BuildingObject = this, ActionUgprade = 4 },
            new RepairSheepFarmAction() { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    private System.Collections.IEnumerator SheepRndWorker()
    {
        // Sheep are updated one per second in turn, so with 4 sheep each one changes every 4
        // seconds.
        while (this.gameObject.activeSelf)
        {
            foreach (var animator in sheepAnimators)
            {
                // Random.Range with int bounds excludes the upper bound, so each value is 0 or 1.
                animator.SetInteger("Rnd", Random.Range(0, 2));
                yield return new WaitForSeconds(1);
            }
        }
        yield return null;
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        // Only work actions play the sound and switch on every sheep animator; OnUseEnd switches
        // them off again.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_sheep_farm");
            foreach (var animator in sheepAnimators)
            {
                animator.SetBool("Works", true);
            }
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            foreach (var animator in sheepAnimators)
            {
                animator.SetBool("Works", false);
            }
        }
    }
}
