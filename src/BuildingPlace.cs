/*
 * Manages a spot where a building is put up by workers. SetActions stores the place's action list,
 * points each BuildObjectAction at this place, and appends a cancel action. RegisterUse creates
 * the shared task progress. Every arriving worker then runs the Use coroutine: each one waits
 * until enough workers have arrived, and only the first sent worker drives the progress bar and
 * finishes the job. When the timer runs out, the place awards scores, raises OnBuilt, and resets
 * its worker state so it can be used again. While the build effect is shown, the object's sprites
 * are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingPlace : BaseInObject, ISelectableObject
{
    /// <summary>
    /// The plain outline is shown when the path is open, and the red outline is shown when
    /// PathBlocked is set.
    /// </summary>
    [SerializeField] private SpriteRenderer selectSprite;
    [SerializeField] private SpriteRenderer redSelectSprite;
    [SerializeField] protected GameObject buildEffect;

    private List<BaseObjectAction> objectActions = new List<BaseObjectAction>();
    private GameObject buildInstanceEffect;
    private bool canSelect = true;
    public BuildingObjectController BuildingObjectController;
    /// <summary>
    /// Created lazily at the place's position the first time it is read, then reused; OnDestroy
    /// destroys it.
    /// </summary>
    private GameObject BuildInstanceEffect
    {
        get
        {
            if (buildInstanceEffect == null)
            {
                buildInstanceEffect = Instantiate(buildEffect, transform.position, Quaternion.identity);
            }
            return buildInstanceEffect;
        }
    }

    public List<BaseObjectAction> ObjectActions => objectActions;

    public bool CanSelect
    {
        get => canSelect;
        set => canSelect = value;
    }

    /// <summary>
    /// Starts with an empty handler, so invoking it with no subscribers does not throw.
    /// </summary>
    public event Action<string> OnBuilt = (a) => { };

    /// <summary>
    /// Keeps the caller's list itself rather than a copy, so the CancelRebuildAction appended below
    /// also appears in that list, and calling this twice adds a second cancel action.
    /// </summary>
    public void SetActions(List<BaseObjectAction> objectActions)
    {
        this.objectActions = objectActions;
        foreach (BaseObjectAction objectAction in objectActions)
        {
            if (objectAction is BuildObjectAction)
            {
                (objectAction as BuildObjectAction).TargetObject = this;
            }
        }
        ObjectActions.Add(new CancelRebuildAction());
    }

    public void SetHighlight(bool value)
    {
        if (selectSprite != null)
        {
            // Passing false hides both outlines whatever PathBlocked is.
            selectSprite.gameObject.SetActive(!PathBlocked && value);
        }
        if (redSelectSprite != null)
        {
            redSelectSprite.gameObject.SetActive(PathBlocked && value);
        }
    }

    public override void RegisterUse(BaseObjectAction action)
    {
        // Only the first registration creates progress; calls made while a task is active are
        // ignored.
        if (taskProgress == null)
        {
            taskProgress = new ObjectTaskProgress(action, 0f, LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration));
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        TrySetActiveBuildEffect(action, value: true);
        // Each worker adds one on arrival, and all of them wait here until the count reaches
        // CountNeedCharacters(action).
        WaitingWorkers++;
        while (WaitingWorkers < CountNeedCharacters(action))
        {
            yield return null;
        }
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Helpers that are not the first sent worker just wait out the same duration and then
        // remove themselves, so only SendedWorkers[0] updates progress and completes the action.
        if (SendedWorkers[0] != worker)
        {
            while (timer >= 0f)
            {
                timer -= DeltaTimeWork;
                yield return null;
            }
            SendedWorkers.Remove(worker);
            yield break;
        }
        // The bar is shown only when the work takes more than one second.
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(value: true);
        }
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        // The loop runs while timer is at or above zero, so it ends one step after the timer
        // reaches zero.
        while (timer >= 0f)
        {
            timer -= DeltaTimeWork;
            taskProgress.Time = durationWork - timer;
            if (durationWork > 1f)
            {
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }
            yield return null;
        }
        TrySetActiveBuildEffect(null, value: false);
        // The position is stored before the OnBuilt handlers run, and PlayOnEndUse gets this
        // stored value.
        Vector3 tempPosition = transform.position;
        int reward = 0;
        // Gives ten points per unit of required resource; for example, 3 wood plus 2 stone gives
        // 50 points.
        foreach (Resource needResource in action.NeedResources)
        {
            reward += needResource.Count * 10;
        }
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, reward);
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(value: false);
        }
        OnBuilt(action.Key);
        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        WaitingWorkers = 0;
        SendedWorkers.Clear();
        PlayOnEndUse(tempPosition);
        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    /// <summary>
    /// With value true, only build, upgrade and repair actions show the effect and hide the
    /// sprites; other actions such as break do nothing. With value false, the effect is always
    /// hidden and the sprites re-enabled, whatever action is passed, including null.
    /// </summary>
    protected void TrySetActiveBuildEffect(BaseObjectAction action, bool value)
    {
        if ((value && action is BuildObjectAction) || action is UpgradeBuildingAction || action is RepairBuildingAction)
        {
            BuildInstanceEffect.SetActive(value);
            foreach (SpriteRenderer spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
        else if (!value)
        {
            BuildInstanceEffect.SetActive(value);
            foreach (SpriteRenderer spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
    }

    protected override void OnDestroy()
    {
        // The effect is a separate scene object, so it is destroyed here together with the place.
        Destroy(buildInstanceEffect);
        base.OnDestroy();
    }
}
