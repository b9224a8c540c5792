/*
 * Adds the milk farm's actions to a production building and animates its cows and buckets.
 * AddAdditionalActions appends an upgrade action, four work tiers, a repair action and a break
 * action. OnUseBegin and OnUseEnd set the Works flag on every cow and bucket animator around a
 * work action. Separately, an idle coroutine started on enable keeps choosing random cow poses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MilkFarmObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator[] bucketAnimators;
    [SerializeField]
    private Animator[] cowAnimators;

    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }

    private void OnEnable()
    {
        // Each enable starts a new idle coroutine, because Unity stops a GameObject's coroutines
        // when the object is deactivated.
        StartCoroutine(CowRndWorker());
    }

    protected override void AddAdditionalActions()
    {
        // If the list holds no build action for this ObjectName, the current Upgrade level becomes
        // MaxLevel.
        var buildAction = (BuildObjectAction)ObjectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeMilkFarmAction() { BuildingObject = this, MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel};
        ObjectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkMilkFarmAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkMilkFarmAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkMilkFarmAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkMilkFarmAction() { BuildingObject = this, ActionUgprade = 4 },
            new RepairMilkFarmAction() { BuildingObject = this },
            new BreakBuildingAction()
        });
    }

    private System.Collections.IEnumerator CowRndWorker()
    {
        // Cows are updated one per second in turn, so with 3 cows each one gets a new value every
        // 3 seconds.
        while (this.gameObject.activeSelf)
        {
            foreach (var animator in cowAnimators)
            {
                // Random.Range with int bounds excludes the upper bound, so each value is 0, 1 or
                // 2.
                animator.SetInteger("Rnd", Random.Range(0, 3));
                yield return new WaitForSeconds(1);
            }
        }
        yield return null;
    }

    protected override void OnUseBegin(BaseObjectAction action)
    {
        // Only work actions start the sound and switch on every cow and bucket animator; OnUseEnd
        // switches them off again.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_milk_farm");
            foreach (var animator in cowAnimators)
            {
                animator.SetBool("Works", true);
            }
            foreach (var animator in bucketAnimators)
            {
                animator.SetBool("Works", true);
            }
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            foreach (var animator in cowAnimators)
            {
                animator.SetBool("Works", false);
            }
            foreach (var animator in bucketAnimators)
            {

                animator.SetBool("Works", false);
            }
        }
    }
}
