/*
 * Runs the town hall, which tracks the worker pool, hires workers and upgrades itself. A text
 * label showing free and maximum workers is refreshed on each resource-change event.
 * AddAdditionalActions appends upgrade, hire-work and break actions and reads the hall's Capacity
 * for its current level from config. Use waits until enough workers arrive, lets the first sent
 * worker drive the progress bar while the others wait out the same timer, then applies the result
 * and resets the shared WaitingWorkers and SendedWorkers state. GetFreeWorkers picks idle workers
 * and spawns extras, destroying those spawned ones when they become Free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using RENDATIA;
using TMPro;
using UnityEngine.Events;

public class TownHallObject : BuildingObject, IOverseer
{
   [SerializeField]
   private Animator clockAnimator;

   [SerializeField]
   private TextMeshProUGUI workerCountText;

   [HideInInspector]
   public int Capacity;

   private List<BaseObjectAction> objectActions;

   /// <summary>
   /// Scans the whole worker list on every read, and CountWorkers reads it each time too.
   /// </summary>
   public int BusyWorkers
   {
      get
      {
         int busyCount = 0;
         foreach (var worker in LocalSingletonBehaviour<GameResourceManager>.I.Workers)
         {
            if (worker.IsBusy)
            {
               busyCount++;
            }
         }

         return busyCount;
      }
   }

   /// <summary>
   /// Sum of three sources, e.g. 3 start + 2 additional + 1 hired gives 6.
   /// </summary>
   public int MaxWorkers
   {
      get
      {
         return LocalSingletonBehaviour<GameResourceManager>.I.StartWorkers 
                + LocalSingletonBehaviour<GameResourceManager>.I.AdditionalWorkers 
                + LocalSingletonBehaviour<GameManager>.I.HiredWorkers;
      }
   }

   /// <summary>
   /// Equals MaxWorkers minus BusyWorkers, e.g. 6 total with 2 busy gives 4 free.
   /// </summary>
   public int CountWorkers
   {
      get
      {
         return LocalSingletonBehaviour<GameResourceManager>.I.StartWorkers 
                - BusyWorkers 
                + LocalSingletonBehaviour<GameResourceManager>.I.AdditionalWorkers 
                + LocalSingletonBehaviour<GameManager>.I.HiredWorkers;
      }
   }
   
   public override List<BaseObjectAction> ObjectActions
   {
      get { return objectActions; }
      set { objectActions = value; }
   }

   private void OnEnable()
   {
      // Paired with the unsubscribe in OnDisable so a disabled hall stops updating its label.
      LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourceChanged;
   }
   
   private void OnDisable()
   {
      // Skips unsubscribing when the GameManager singleton reports it is not initialized, so its
      // instance is not touched then.
      if (!LocalSingletonBehaviour<GameManager>.Inited)
         return;

      LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourceChanged;
   }
   
   /// <summary>
   /// The resource list is ignored; the label is rebuilt from live counts, e.g. "4/6".
   /// </summary>
   private void OnResourceChanged(List<Resource> resources)
   {
      workerCountText.text = $"{CountWorkers}/{MaxWorkers}";
   }

   protected override void AddAdditionalActions()
   {
      var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction &&  x.ObjectName == ObjectName);
      
      UpgradeBuildingAction = new UpgradeTownHallAction
      {
         BuildingObject = this,
         MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
      };
      
      objectActions.AddRange(new List<BaseObjectAction>
      {
         UpgradeBuildingAction,
         new WorkTownHallAction
         {
            BuildingObject = this
         },
         new BreakTownHallAction()
      });

      // The config key uses the upgrade action's object name plus the level padded to two digits,
      // e.g. level 2 gives "...02". Capacity comes from that action's GiveResources.
      var playerAction = ConfigManager.Instance.GetPlayerAction($"act_build_{UpgradeBuildingAction.ObjectName}{Upgrade:00}");
      Capacity = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Capacity, playerAction.GiveResources);
   }
   
   public override void Start()
   {
      base.Start();
      
      StartCoroutine(DelayStart());
   }

   public override void RegisterUse(BaseObjectAction action)
   {
      // Only the first registration creates the progress record; calls made while a task is in
      // progress change nothing.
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
      // Each arriving worker increments the shared counter, and every one waits here until the
      // action's required worker count has arrived.
      WaitingWorkers++;
      
      while (WaitingWorkers < CountNeedCharacters(action))
      {
         yield return null;
      }
      
      var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
      var timer = durationWork;
      // Only SendedWorkers[0] runs the progress and applies the result. Each other worker runs the
      // same timer, removes itself and exits.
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
      
      // Short actions of duration 1 or less never show the work bar.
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
      // The score is 10 per unit of every needed resource, e.g. 5 and 3 units give 80.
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

      // An upgrade raises the level by one; a hire action adds a worker.
      if (action is UpgradeTownHallAction)
      {
         OnUpgrade(action.Key, Upgrade + 1);
      }
      else if (action is WorkTownHallAction)
      {
         LocalSingletonBehaviour<GameManager>.I.HireWorker();
      }
      LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
      WaitingWorkers = 0;
      SendedWorkers.Clear();
      
      PlayOnEndUse(worldPos);
      
      // Cleared before the final GUI refresh so it sees no active task.
      taskProgress = null;
      LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
   }

   public override void HandleNoWorkersAction(BaseObjectAction action)
   {
      // Hire actions complete at once, taking the needed resources and hiring directly without
      // sending a worker; other actions are ignored.
      if (action is WorkTownHallAction)
      {
         LocalSingletonBehaviour<GameManager>.I.TakeResources(action.NeedResources, this);
         LocalSingletonBehaviour<GameManager>.I.HireWorker();
         GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_hired");
      }
   }

   /// <summary>
   /// The coroutine's only yielded value is the worker list, which the caller reads. Idle workers
   /// are taken first, skipping destroyed ones, then new ones are spawned for the shortfall, e.g. 3
   /// needed with 1 idle spawns up to 2.
   /// </summary>
   public IEnumerator GetFreeWorkers(int countWorkers, Node target, List<Resource> needResources = null)
   {
      var finallyWorkers = new List<BaseWorker>();
      foreach (var worker in LocalSingletonBehaviour<GameResourceManager>.I.Workers)
      {
         if (worker == null || worker.gameObject == null)
            continue;
         
         if (worker.IsBusy)
            continue;
         
         if (finallyWorkers.Count + 1 > countWorkers)
         {
            break;
         }
         
         finallyWorkers.Add(worker);
      }

      var needWorkers = countWorkers - finallyWorkers.Count;
      for (int i = 0; i < needWorkers; i++)
      {
         // CountWorkers is re-evaluated on each pass, so spawning stops as soon as it drops below
         // 1.
         if (CountWorkers < 1)
         {
            break;
         }
         
         var workerObj = Instantiate(LocalSingletonBehaviour<GameManager>.I.WorkerPrefab);
         // Only spawned workers get this handler, so only they are later removed and destroyed by
         // OnStageChanged.
         workerObj.GetComponent<BaseWorker>().OnStageChanged += OnStageChanged;
         workerObj.transform.position = WorkPoints[0].transform.position;
         workerObj.GetComponent<BaseWorker>().Stage = BaseWorker.Stages.Ready;
         workerObj.GetComponent<BaseWorker>().HomeObjectController = BuildingObjectController;
         workerObj.GetComponent<BaseWorker>().LastPassedNode = BuildingObjectController.BaseBuildingObject.Node;
         LocalSingletonBehaviour<GameResourceManager>.I.Workers.Add(workerObj.GetComponent<BaseWorker>());
         finallyWorkers.Add(workerObj.GetComponent<BaseWorker>());
      }
      
      // Every chosen worker is forced to Ready and has its coroutines stopped, interrupting
      // whatever an idle worker was doing.
      finallyWorkers.ForEach(x =>
      {
         x.Stage = BaseWorker.Stages.Ready;
      });
      
      finallyWorkers.ForEach(x =>
      {
         x.StopAllCoroutines();
      });

      yield return finallyWorkers;
   }

   private void OnStageChanged(BaseWorker worker)
   {
      if (worker.Stage == BaseWorker.Stages.Free)
      {
         LocalSingletonBehaviour<GameResourceManager>.I.Workers.Remove(worker);
         // The worker is removed from the shared list before destruction so the list never holds
         // the destroyed object.
         DestroyImmediate(worker.gameObject);
      }
   }

   protected override void OnUseBegin(BaseObjectAction action)
   {
      if (action is WorkBuildingAction)
      {
         clockAnimator.SetBool("Works", true);
      }
   }
   
   protected override void OnUseEnd(BaseObjectAction action)
   {
      if (action is WorkBuildingAction)
      {
         clockAnimator.SetBool("Works", false);
      }
   }
}
