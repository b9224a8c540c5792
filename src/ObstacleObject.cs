/*
 * Base for map obstacles that workers clear with a timed action. An obstacle marks its node as
 * occupied on Start and can be used only while that node stays occupied. The Use coroutine gathers
 * the needed number of workers and lets the first one run the timer. It then frees the node,
 * scores the action, hands out its resources and calls HandleDestroy, which subclasses may
 * override to keep the object. SetHighlight shows a normal or a red outline depending on
 * PathBlocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public abstract class ObstacleObject : BaseInObject, ISelectableObject
{
    public int Upgrade = 1;

    private bool canSelect = true;
    public bool CanSelect { get { return canSelect; } set { canSelect = value; } }
    public abstract List<BaseObjectAction> ObjectActions { get; set; }

    [SerializeField]
    private GameObject screenResourceItemPrefab;

    [SerializeField]
    private SpriteRenderer selectSprite;

    [SerializeField]
    private SpriteRenderer redSelectSprite;

    public override void Start()
    {
        Node.IsFree = false;
    }

    /// <summary>
    /// Once Use frees the node, this returns false, so a cleared obstacle that stays in the scene
    /// cannot be used again.
    /// </summary>
    public override bool CanBeUsed()
    {
        return Clickable && !Node.IsFree;
    }

    /// <summary>
    /// With value true exactly one sprite shows, the red one when PathBlocked and the normal one
    /// otherwise; false hides both.
    /// </summary>
    public void SetHighlight(bool value)
    {
        if (selectSprite != null)
        {
            selectSprite.gameObject.SetActive(!PathBlocked && value);
        }

        if (redSelectSprite != null)
        {
            redSelectSprite.gameObject.SetActive(PathBlocked && value);
        }
    }

    public override void RegisterUse(BaseObjectAction action)
    {
        // Only the first registration creates a progress record; later calls leave the running
        // task as it is.
        if (taskProgress == null)
        {
            var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
            taskProgress = new ObjectTaskProgress(action, 0, durationWork);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }

        var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Non-lead workers only wait out the duration and leave the list; all the completion work
        // is done by the worker at index 0.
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

        var pos = transform.position;
        // The node is freed before HandleDestroy runs, so the tile opens even when a subclass
        // keeps the object.
        Node.IsFree = true;

        // Unlike production buildings, the score counts both needed and given resources at 10 per
        // unit; 2 needed plus 4 given gives 60.
        int scores = 0;
        foreach (var res in action.NeedResources)
        {
            scores += res.Count * 10;
        }
        foreach (var res in action.GiveResources)
        {
            scores += res.Count * 10;
        }
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, scores);

        LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(action.Key, 1);
        // Given resources are cloned before they are handed over, and there is no wait for storage
        // capacity here.
        SendedWorkers[0].FillBackpack(action.GiveResources.Clone(), true, null);


        HandleDestroy();

        if (durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        WaitingWorkers = 0;
        SendedWorkers.Clear();

        PlayOnEndUse(pos);

        OnUseEnd(action);

        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    protected virtual void HandleDestroy()
    {
        // By default the obstacle is reported to GameManager and its GameObject destroyed at once;
        // ObstacleBridgeObject overrides this to keep the object.
        LocalSingletonBehaviour<GameManager>.I.HandleSuccessDestroyObject(this);
        DestroyImmediate(gameObject);
    }
}
