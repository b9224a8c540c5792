/*
 * Sets up a production building whose AddAdditionalActions appends an upgrade action, four work
 * actions (ActionUgprade 1 to 4), a repair action and a break action to the existing list. While a
 * WorkBuildingAction runs, it plays a sound and sets every animator in the array to "Works".
 */
using RENDATIA;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class SpinningMillObject : ProductionBuildingObject
{
   [SerializeField]
   private Animator[] spinningMillAnimators;

   private List<BaseObjectAction> objectActions;

   public override List<BaseObjectAction> ObjectActions
   {
      get { return objectActions; }
      set { objectActions = value; }
   }

   protected override void AddAdditionalActions()
   {
      // objectActions must already be non-null here. The type filter guarantees the cast succeeds.
      // If no build action matches this ObjectName, MaxLevel falls back to the current Upgrade, so
      // no higher level is offered.
      var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);

      UpgradeBuildingAction = new UpgradeSpinningMillAction
      {
         BuildingObject = this,
         MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
      };

      // AddRange appends, so any actions already in the list, including the build action found
      // above, are kept.
      objectActions.AddRange(new List<BaseObjectAction>
      {
         UpgradeBuildingAction,
         new WorkSpinningMillAction
         {
            BuildingObject = this,
            ActionUgprade = 1
         },
         new WorkSpinningMillAction
         {
            BuildingObject = this,
            ActionUgprade = 2
         },
         new WorkSpinningMillAction
         {
            BuildingObject = this,
            ActionUgprade = 3
         },
         new WorkSpinningMillAction
         {
            BuildingObject = this,
            ActionUgprade = 4
         },
         new RepairSpinningMillAction
         {
            BuildingObject = this
         },
         new BreakBuildingAction()
      });
   }

   protected override void OnUseBegin(BaseObjectAction action)
   {
      // Actions that are not WorkBuildingAction leave the sound and the animators untouched.
      if (action is WorkBuildingAction)
      {
         GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_spinning_mill");
         foreach (var spinningMillAnimator in spinningMillAnimators)
         {
            spinningMillAnimator.SetBool("Works", true);
         }
      }
   }

   protected override void OnUseEnd(BaseObjectAction action)
   {
      if (action is WorkBuildingAction)
      {
         // Only the animator flags are reset here; nothing stops the sound started in OnUseBegin.
         foreach (var spinningMillAnimator in spinningMillAnimators)
         {
            spinningMillAnimator.SetBool("Works", false);
         }
      }
   }
}
