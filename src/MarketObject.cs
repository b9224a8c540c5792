/*
 * Runs a market building's trade task as a coroutine that several workers share. RegisterUse
 * creates the progress record once. Each worker then enters Use and waits until enough workers
 * have arrived. Only the first sent worker drives the timer, waits while storage cannot take the
 * action's GiveResources, awards score and fills its backpack with the trade goods. The other
 * workers count down the same duration and drop out. StuckWithFullStorage stays true for the
 * length of the storage wait, and the shared counters are reset at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using TMPro;

public class MarketObject : BuildingObject, IStuckWithFullStorageObject
{
    private List<BaseObjectAction> objectActions = new List<BaseObjectAction>();
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    [SerializeField]
    private Animator traderAnimator;

    [SerializeField]
    private GameObject screenResourceItemPrefab;

    public bool StuckWithFullStorage { get; set; }

    public override void RegisterUse(BaseObjectAction action)
    {
        // A second registration while a task is in progress is ignored, so the first action's
        // progress record is kept.
        if (taskProgress == null)
        {
            var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
            taskProgress = new ObjectTaskProgress(action, 0, durationWork);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        // Each arriving worker raises the shared counter, and every worker spins here frame by
        // frame until CountNeedCharacters is reached; with 2 needed, the first worker waits until
        // the second arrives.
        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }

        var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Only the worker at index 0 of SendedWorkers performs the task; every other worker waits
        // out the same duration and then removes itself from the list.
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

        OnUseBegin(action);

        // The work bar is shown only when durationWork exceeds 1, and it is updated and hidden
        // under the same test.
        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        while (timer >= 0)
        {
            timer -= DeltaTimeWork;

            // The loop ends only once timer drops below zero, so the recorded time finishes
            // slightly past durationWork.
            taskProgress.Time = durationWork - timer;
            if (durationWork > 1)
            {
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }
            yield return null;
        }

        var noResourcesPlaceSfx = false;
        // The result is held back until storage can accept GiveResources. The notification and
        // sound fire once per wait, while the bar shows the no-place icon on every frame.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;
            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }
            
            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }
        StuckWithFullStorage = false;

        var pos = transform.position;

        // Score is 10 per unit of needed resources; needs of 3 and 2 units give 50. Given
        // resources add nothing here.
        int scores = 0;
        foreach (var res in action.NeedResources)
        {
            scores += res.Count * 10;
        }
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, scores);

        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        if (action is WorkMarketAction)
        {
            // Only a WorkMarketAction hands out goods, and it takes them from ResourcesToGiveTrade
            // rather than from GiveResources. The callback reports each resource it receives as
            // act_produce_ followed by the lowercased type name.
            var produceResources = (action as WorkMarketAction).ResourcesToGiveTrade.Clone().ToList();
            SendedWorkers[0].FillBackpack(produceResources, false, (resources) =>
            {
                foreach (var item in resources)
                {
                    LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", item.Type.ToString().ToLower()), item.Count);
                }
            });
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        // The counter and the worker list are reset only by the lead worker, so the next group
        // starts from zero.
        WaitingWorkers = 0;
        SendedWorkers.Clear();

        PlayOnEndUse(pos);

        OnUseEnd(action);

        // Clearing taskProgress lets the next RegisterUse create a new record.
        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    protected override
    
     void OnUseBegin(BaseObjectAction action)
    {
        // Only WorkBuildingAction types start the trader animation and the market sound; OnUseEnd
        // clears the same flag.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_market");
            traderAnimator.SetBool("Works", true);
        }
    }

    protected override void OnUseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            traderAnimator.SetBool("Works", false);
        }
    }
}
