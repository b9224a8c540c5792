/*
 * Runs a trading post where the player sells raw resources. HandleNoWorkersAction opens the sell
 * panel with the raw resources and the post's Cells and Capacity limits, and a non-empty sale is
 * passed to the overseer as a WorkTradingPostAction. AddAdditionalActions replaces the action
 * list, calls base Awake, reads Cells and Capacity for the current level from config, and
 * registers built posts with the game manager. Use follows the town hall pattern: workers gather,
 * the first sent worker drives the timer, then an upgrade, sale payout, demolition or build
 * completion is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RENDATIA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TradingPostObject : BuildingObject
{
   /// <summary>
   /// The empty default handler lets Invoke run without a null check.
   /// </summary>
   public override event Action<string> OnBuilt = (a) => { };
   
   [SerializeField]
   private GameObject screenResourceItemPrefab;
      
   private List<BaseObjectAction> objectActions;

   [HideInInspector]
   public int Cells;
   [HideInInspector]
   public int Capacity;

   public override List<BaseObjectAction> ObjectActions
   {
      get { return objectActions; }
      set { objectActions = value; }
   }

   protected override void AddAdditionalActions()
   {
      // If no build action matches, MaxLevel falls back to the current Upgrade.
      var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction &&  x.ObjectName == ObjectName);
      
      UpgradeBuildingAction = new UpgradeTradingPostAction
      {
         BuildingObject = this,
         MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
      };
      // This assignment replaces the list rather than appending, so earlier actions, including the
      // build action just looked up, are dropped.
      objectActions = new List<BaseObjectAction>
      {
         UpgradeBuildingAction, 
         
         new OpenPanelSellAction
         {
            BuildingObject = this
         },

         new RepairTradingPostAction
         {
            BuildingObject = this
         }
      };

      // base.Awake runs only after the new list and upgrade action are in place.
      base.Awake();
      
      var playerAction = ConfigManager.Instance.GetPlayerAction($"act_build_{UpgradeBuildingAction.ObjectName}{Upgrade:00}");
      Cells = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Cell, playerAction.GiveResources);
      Capacity = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Capacity, playerAction.GiveResources);
      
      // Only posts above level 0 are registered in TradingPostObjects.
      if (Upgrade > 0)
      {
         LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Add(this);
      }
   }

   public override void RegisterUse(BaseObjectAction action)
   {
      if (taskProgress == null)
      {
         var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
         taskProgress = new ObjectTaskProgress(action, 0, durationWork);
         LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
      }
   }

   protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
   {
      TrySetActiveBuildEffect(action, true);

      // IsDestroying is set as soon as a break action begins, before workers gather.
      if (action is BreakTradingPostAction)
      {
         IsDestroying = true;
      }
      
      WaitingWorkers++;
      
      while (WaitingWorkers < CountNeedCharacters(action))
      {
         yield return null;
      }

      var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
      var timer = durationWork;
      // Workers other than the first wait out the same timer, then leave without applying
      // anything.
      if (SendedWorkers[0] != worker)
      {
         while (timer >= 0)
         {
            timer -= DeltaTimeWork;
            yield return null;
         }
         
         SendedWorkers.Remove(worker);
         yield break;
      }
      
      if (durationWork > 1)
      {
         WorkBar.gameObject.SetActive(true);
      }

      LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
      while (timer >= 0)
      {
         timer -= DeltaTimeWork;
         
         taskProgress.Time = durationWork - timer;
         if (durationWork > 1)
         {
            WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
         }

         yield return null;
      }
      
      TrySetActiveBuildEffect(null, false);
      
      var worldPos = transform.position;
      var scores = 0;
      foreach (var resource in action.NeedResources)
      {
         scores += resource.Count * 10;
      }
      LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, scores);
      
      if (durationWork > 1)
      {
         WorkBar.gameObject.SetActive(false);
      }

      if (action is UpgradeTradingPostAction)
      {
         OnUpgrade(action.Key, Upgrade + 1);
      }
      else if (action is WorkTradingPostAction)
      {
         // The sale pays the total coin cost of the sold resources into the first sent worker's
         // backpack. SendedWorkers[0] is read here, before the list is cleared below.
         var resources = ((WorkTradingPostAction)action).ResourcesToSell;
         var cost = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResources(resources);
         var seller = SendedWorkers[0];
         seller.FillBackpack(new List<Resource>
         {
            new Resource(Resource.Types.Coin, cost)
         });
      }
      else if (action is BreakTradingPostAction)
      {
         PreDestroyBuilding();
      }
      else if (action is BuildObjectAction)
      {
         OnBuilt.Invoke(action.Key);
      }

      LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
      // Shared state is reset so the next action counts workers from zero.
      WaitingWorkers = 0;
      SendedWorkers.Clear();
      
      PlayOnEndUse(worldPos);
      
      taskProgress = null;
      LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
   }

   public override void HandleNoWorkersAction(BaseObjectAction action)
   {
      // The action argument is ignored; every call opens the sell panel, offering only resources
      // that IsRawResource accepts.
      var panel = LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
      panel.Init(LocalSingletonBehaviour<GameResourceManager>.I.Resources.Where(x => LocalSingletonBehaviour<GameResourceManager>.I.IsRawResource(x.Type)).ToList().Clone(), Cells, Capacity);
      // Both handlers are removed by whichever of OnPanelAbort or OnPanelSold fires, so reopening
      // the panel does not stack subscriptions.
      panel.OnAbort += OnPanelAbort;
      panel.OnSold += OnPanelSold;
      LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(moveOption: "PanelSell");
   }

   private void OnPanelAbort()
   {
      var panel = LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
      panel.OnAbort -= OnPanelAbort;
      panel.OnSold -= OnPanelSold;
   }

   private void OnPanelSold(List<Resource> resources)
   {
      var panel = LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
      panel.OnAbort -= OnPanelAbort;
      panel.OnSold -= OnPanelSold;
      // A null or empty sale ends here without creating an action.
      if (resources != null && resources.Count > 0)
      {
         var action = new WorkTradingPostAction
         {
            BuildingObject = this,
            ResourcesToSell = resources
         };
         LocalSingletonBehaviour<OverseerController>.I.InteractWithObject(this, action);
      }
   }
}
