using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of every object on the map that workers use: buildings, building places, obstacles and
/// the other map objects. It keeps the job state shared by all of them (the workers sent and
/// waiting, the task progress and the work bar) and the work points the workers stand on.
/// Subclasses declare Upgrade, ObjectActions, CanSelect, SetHighlight, SetActions, OnBuilt,
/// TrySetActiveBuildEffect and their own OnEnable/OnDisable, so this class declares none of them.
/// </summary>
public abstract class BaseInObject : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string objectName;
    [SerializeField] private bool clickable = true;
    [SerializeField] private List<GameObject> workPoints = new List<GameObject>();
    [SerializeField] private GameObject checkmark;
    [SerializeField] private GameObject workbarPrefab;

    [SerializeField] protected Vector2 offsetWorkBar;
    [SerializeField] protected Sprite noPlaceForResourceWorkbarIcon;
    [SerializeField] protected SpriteRenderer[] objectSpriteRenderers = new SpriteRenderer[0];
    [SerializeField] protected SpriteRenderer baseSpriteRenderer;

    /// <summary>
    /// The grid node the object stands on.
    /// </summary>
    public Node Node;

    /// <summary>
    /// The current task; the first RegisterUse creates it and the end of the job clears it.
    /// </summary>
    protected ObjectTaskProgress taskProgress;

    /// <summary>
    /// The workers who have arrived for the current job.
    /// </summary>
    protected int WaitingWorkers;

    /// <summary>
    /// The workers sent here for the current job; the first one leads it.
    /// </summary>
    protected List<BaseWorker> SendedWorkers = new List<BaseWorker>();

    /// <summary>
    /// Work points a worker has taken with GetFirstFreePoint and not yet given back with FreePoint.
    /// </summary>
    private readonly HashSet<GameObject> takenPoints = new HashSet<GameObject>();

    private HudBar workBar;

    /// <summary>
    /// The config name, compared with BaseObjectAction.ObjectName.
    /// </summary>
    public string ObjectName => objectName;

    /// <summary>
    /// Whether the object accepts interaction.
    /// </summary>
    public bool Clickable => clickable;

    public Vector3 Position => transform.position;

    protected List<GameObject> WorkPoints => workPoints;

    protected ObjectTaskProgress TaskProgress => taskProgress;

    /// <summary>
    /// The step of the work clock per frame; subclasses scale it with their bonuses.
    /// </summary>
    protected virtual float DeltaTimeWork => Time.deltaTime;

    /// <summary>
    /// True when no node path reaches the object; it selects the red highlight.
    /// </summary>
    protected bool PathBlocked => throw new NotImplementedException("issue 3: true when OverseerController finds no node path from the town hall to this object's Node");

    /// <summary>
    /// The progress bar over the object, created hidden on first use under the world-UI canvas
    /// at offsetWorkBar from the object.
    /// </summary>
    protected HudBar WorkBar
    {
        get
        {
            if (workBar == null)
            {
                GameObject workBarInstance = Instantiate(workbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                workBar = workBarInstance.GetComponent<HudBar>();
                workBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                workBarInstance.SetActive(false);
            }
            return workBar;
        }
    }

    protected virtual void Awake()
    {
        throw new NotImplementedException("issue 3: base setup after the subclass filled ObjectActions: point each action's SelectableObject at this object, register the object with GameManager (SimpleObjects for non-buildings) and subscribe OnResourcesChanged to GameManager.OnResourcesChanged");
    }

    public virtual void Start()
    {
        throw new NotImplementedException("issue 3: take the grid node the object stands on (Node) once the level's nodes exist");
    }

    protected virtual void OnDestroy()
    {
        throw new NotImplementedException("issue 3: undo Awake (unsubscribe from GameManager, leave its lists) and destroy the work bar");
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        throw new NotImplementedException("issue 3: unless GamePlayBlockController blocks this object, select it through InteractObjectController");
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        throw new NotImplementedException("issue 3: show the hover highlight unless the object is blocked");
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        throw new NotImplementedException("issue 3: hide the hover highlight unless the object is selected");
    }

    protected virtual void OnResourcesChanged(List<Resource> resources)
    {
        throw new NotImplementedException("issue 3: refresh what depends on the player's stock when GameManager raises OnResourcesChanged");
    }

    public virtual bool CanBeUsed()
    {
        throw new NotImplementedException("issue 3: whether workers can be sent to use this object now");
    }

    /// <summary>
    /// Only the first registration creates the progress; repeats are ignored while a task is
    /// pending.
    /// </summary>
    public virtual void RegisterUse(BaseObjectAction action)
    {
        if (taskProgress == null)
        {
            float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
            taskProgress = new ObjectTaskProgress(action, 0f, durationWork);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    /// <summary>
    /// Runs the job on this object, so the worker can yield on it until the job is done.
    /// </summary>
    public Coroutine UseObject(BaseWorker worker, BaseObjectAction action)
    {
        return StartCoroutine(Use(worker, action));
    }

    /// <summary>
    /// The job coroutine run for each worker who arrives.
    /// </summary>
    protected abstract IEnumerator Use(BaseWorker worker, BaseObjectAction action);

    public virtual void HandleNoWorkersAction(BaseObjectAction action)
    {
        throw new NotImplementedException("issue 3: apply an action that needs no workers (e.g. CancelFullStorageAction, CancelRebuildAction) on this object");
    }

    /// <summary>
    /// Hook called when the lead worker starts the job; it does nothing unless a subclass
    /// overrides it.
    /// </summary>
    protected virtual void OnUseBegin(BaseObjectAction action)
    {
    }

    /// <summary>
    /// Hook called when the job ends; it does nothing unless a subclass overrides it.
    /// </summary>
    protected virtual void OnUseEnd(BaseObjectAction action)
    {
    }

    protected int CountNeedCharacters(BaseObjectAction action)
    {
        return action.CountNeedWorkers;
    }

    /// <summary>
    /// The first work point, where a worker coming home unloads.
    /// </summary>
    public GameObject GetFirstWorkPoint()
    {
        return workPoints[0];
    }

    /// <summary>
    /// The free work point nearest to the position; with take true it stays taken until
    /// FreePoint. When every point is taken the nearest one is shared.
    /// </summary>
    public GameObject GetFirstFreePoint(Vector3 position, bool take)
    {
        GameObject nearestFree = null;
        GameObject nearest = null;
        float nearestFreeDistance = float.MaxValue;
        float nearestDistance = float.MaxValue;
        foreach (GameObject point in workPoints)
        {
            float distance = Vector3.Distance(position, point.transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = point;
            }
            if (!takenPoints.Contains(point) && distance < nearestFreeDistance)
            {
                nearestFreeDistance = distance;
                nearestFree = point;
            }
        }

        GameObject result = nearestFree != null ? nearestFree : nearest;
        if (take && result != null)
        {
            takenPoints.Add(result);
        }
        return result;
    }

    public void FreePoint(GameObject point)
    {
        takenPoints.Remove(point);
    }

    /// <summary>
    /// Shows or hides the "in use" checkmark.
    /// </summary>
    public void SetCheckmarkActivity(bool active)
    {
        if (checkmark != null)
        {
            checkmark.SetActive(active);
        }
    }

    public void PlayOneShotUseEffect(Vector3 effectPosition, Vector3 workerPosition, bool flag)
    {
        throw new NotImplementedException("issue 3: play the one-shot hit effect of a worker's animation event at effectPosition, turned towards the worker");
    }

    public void PlayPickupEffect(Vector3 position)
    {
        throw new NotImplementedException("issue 3: play the pickup effect at position when a worker takes goods");
    }

    public void PlayUseEffect(BaseObjectAction action, Vector3 effectPosition, Vector3 workerPosition)
    {
        throw new NotImplementedException("issue 3: start the looping use effect of the action (digging) at effectPosition");
    }

    public void StopUseEffect()
    {
        throw new NotImplementedException("issue 3: stop the looping use effect started by PlayUseEffect");
    }

    protected void PlayOnEndUse(Vector3 position)
    {
        throw new NotImplementedException("issue 3: play the end-of-job effect at the position saved before the job ended");
    }
}
