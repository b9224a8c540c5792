using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
    [SerializeField] private GameObject useEffectPrefab;
    [SerializeField] private GameObject oneShotUseEffectPrefab;
    [SerializeField] private GameObject pickupEffectPrefab;
    [SerializeField] private GameObject endUseEffectPrefab;
    [SerializeField] private float effectLifetime = 1f;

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
    /// The job coroutine of the worker who leads the current job (the first one sent).
    /// </summary>
    private Coroutine leadUse;

    /// <summary>
    /// The looping use effect started by PlayUseEffect.
    /// </summary>
    private GameObject useEffect;

    /// <summary>
    /// True once the object has joined the level (registered and subscribed).
    /// </summary>
    private bool joined;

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

    /// <summary>
    /// The current task, shown by the actions panel while the object is selected.
    /// </summary>
    public ObjectTaskProgress TaskProgress => taskProgress;

    /// <summary>
    /// The step of the work clock per frame; subclasses scale it with their bonuses.
    /// </summary>
    protected virtual float DeltaTimeWork => Time.deltaTime;

    /// <summary>
    /// True when no node path reaches the object; it selects the red highlight.
    /// </summary>
    protected bool PathBlocked
    {
        get
        {
            // Before the town hall stands there is nothing to walk from, so nothing counts as
            // blocked.
            BuildingObjectController townHall = LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController;
            if (townHall == null || townHall.BaseBuildingObject == null)
            {
                return false;
            }
            return LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(townHall.BaseBuildingObject.Node, Node) == null;
        }
    }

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

    /// <summary>
    /// Base setup, run after the subclass filled ObjectActions (TradingPostObject calls it again,
    /// which does nothing more).
    /// </summary>
    protected virtual void Awake()
    {
        JoinLevel();
    }

    /// <summary>
    /// An object whose Awake skips the base setup (PuzzleObject) joins the level here; for the
    /// others Awake has done it already.
    /// </summary>
    public virtual void Start()
    {
        JoinLevel();
    }

    protected virtual void OnDestroy()
    {
        StopUseEffect();
        if (workBar != null)
        {
            Destroy(workBar.gameObject);
        }

        if (!joined)
        {
            return;
        }
        joined = false;

        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourcesChanged;
            LocalSingletonBehaviour<GameManager>.I.LeaveLevel(this);
        }
    }

    /// <summary>
    /// Takes the node the object stands on, registers it with GameManager (buildings and building
    /// places go through their BuildingObjectController) and subscribes it to the stock changes.
    /// Running it again does nothing.
    /// </summary>
    private void JoinLevel()
    {
        if (Node == null)
        {
            Node = LocalSingletonBehaviour<OverseerController>.I.GetNearestNode(transform.position);
        }

        if (joined)
        {
            return;
        }
        joined = true;

        if (!(this is BuildingObject) && !(this is BuildingPlace))
        {
            LocalSingletonBehaviour<GameManager>.I.SimpleObjects.Add(this);
        }
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourcesChanged;
    }

    private bool IsSelected
    {
        get
        {
            ISelectableObject selected = LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject;
            return selected != null && ReferenceEquals(selected, this);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (LocalSingletonBehaviour<GamePlayBlockController>.I.ObjectBlocked(this) || !Clickable)
        {
            return;
        }

        ISelectableObject selectable = this as ISelectableObject;
        if (selectable != null && selectable.CanSelect)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(selectable);
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (LocalSingletonBehaviour<GamePlayBlockController>.I.ObjectBlocked(this) || !Clickable)
        {
            return;
        }

        ISelectableObject selectable = this as ISelectableObject;
        if (selectable != null && selectable.CanSelect && !IsSelected)
        {
            selectable.SetHighlight(true);
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        ISelectableObject selectable = this as ISelectableObject;
        if (selectable != null && !IsSelected)
        {
            selectable.SetHighlight(false);
        }
    }

    /// <summary>
    /// Stock changes come with every worker stage change too, e.g. when a cleared obstacle opens
    /// a path: the selected object's highlight turns from red to green.
    /// </summary>
    protected virtual void OnResourcesChanged(List<Resource> resources)
    {
        if (IsSelected)
        {
            (this as ISelectableObject).SetHighlight(true);
        }
    }

    /// <summary>
    /// An object that takes no clicks, or is not in the scene, takes no workers.
    /// </summary>
    public virtual bool CanBeUsed()
    {
        return Clickable && gameObject.activeInHierarchy;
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
    /// Runs the job on this object for the worker, who yields on it until the job is done. The
    /// workers are kept in the order they arrive, so the first one leads the job.
    /// </summary>
    public Coroutine UseObject(BaseWorker worker, BaseObjectAction action)
    {
        SendedWorkers.Add(worker);
        bool leads = SendedWorkers.Count == 1;
        Coroutine use = StartCoroutine(Use(worker, action));
        if (leads)
        {
            leadUse = use;
        }
        return use;
    }

    /// <summary>
    /// The job coroutine run for each worker who arrives.
    /// </summary>
    protected abstract IEnumerator Use(BaseWorker worker, BaseObjectAction action);

    /// <summary>
    /// Cancelling a job stuck on full storage sends its workers home empty; breaking a building
    /// turns its slot's rebuild on (the panel then offers the place's build actions and the
    /// cancel); cancelling the rebuild turns it off.
    /// </summary>
    public virtual void HandleNoWorkersAction(BaseObjectAction action)
    {
        if (action is CancelFullStorageAction)
        {
            IStuckWithFullStorageObject stuckObject = this as IStuckWithFullStorageObject;
            if (stuckObject != null && stuckObject.StuckWithFullStorage)
            {
                CancelStuckJob(stuckObject);
            }
        }
        else if (action is CancelRebuildAction)
        {
            (action as CancelRebuildAction).Rebuild = false;
        }
        else if (action is BreakBuildingAction)
        {
            BuildingObject building = this as BuildingObject;
            if (building != null && building.BuildingObjectController != null)
            {
                building.BuildingObjectController.SetRebuild(true);
            }
        }
    }

    /// <summary>
    /// Ends the job that waits for room in the storage: its goods are dropped, the workers go
    /// home empty and the object is free for a new job.
    /// </summary>
    private void CancelStuckJob(IStuckWithFullStorageObject stuckObject)
    {
        if (leadUse != null)
        {
            StopCoroutine(leadUse);
            leadUse = null;
        }
        stuckObject.StuckWithFullStorage = false;
        WorkBar.gameObject.SetActive(false);

        foreach (BaseWorker worker in SendedWorkers.ToList())
        {
            worker.CancelWork();
        }
        WaitingWorkers = 0;
        SendedWorkers.Clear();

        if (taskProgress != null)
        {
            OnUseEnd(taskProgress.Action);
        }
        taskProgress = null;
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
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

    /// <summary>
    /// The hit effect of a worker's animation event; with turnToWorker it faces the worker.
    /// </summary>
    public void PlayOneShotUseEffect(Vector3 effectPosition, Vector3 workerPosition, bool turnToWorker)
    {
        GameObject effect = PlayEffect(oneShotUseEffectPrefab, effectPosition);
        if (effect != null && turnToWorker)
        {
            TurnTowards(effect, effectPosition, workerPosition);
        }
    }

    /// <summary>
    /// The effect of a worker taking goods.
    /// </summary>
    public void PlayPickupEffect(Vector3 position)
    {
        PlayEffect(pickupEffectPrefab, position);
    }

    /// <summary>
    /// Starts the looping effect of the action (digging), facing the worker; it runs until
    /// StopUseEffect.
    /// </summary>
    public void PlayUseEffect(BaseObjectAction action, Vector3 effectPosition, Vector3 workerPosition)
    {
        StopUseEffect();
        if (useEffectPrefab != null)
        {
            useEffect = Instantiate(useEffectPrefab, effectPosition, Quaternion.identity);
            TurnTowards(useEffect, effectPosition, workerPosition);
        }
    }

    public void StopUseEffect()
    {
        if (useEffect != null)
        {
            Destroy(useEffect);
        }
        useEffect = null;
    }

    /// <summary>
    /// The end-of-job effect at the position saved before the job ended (the object may be gone
    /// by then).
    /// </summary>
    protected void PlayOnEndUse(Vector3 position)
    {
        PlayEffect(endUseEffectPrefab, position);
    }

    /// <summary>
    /// A copy of the effect template at the position, destroyed after effectLifetime; null when
    /// the object has no such effect.
    /// </summary>
    private GameObject PlayEffect(GameObject effectPrefab, Vector3 position)
    {
        if (effectPrefab == null)
        {
            return null;
        }
        GameObject effect = Instantiate(effectPrefab, position, Quaternion.identity);
        Destroy(effect, effectLifetime);
        return effect;
    }

    /// <summary>
    /// Mirrors the effect when the worker stands to its left.
    /// </summary>
    private static void TurnTowards(GameObject effect, Vector3 effectPosition, Vector3 workerPosition)
    {
        Vector3 scale = effect.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (workerPosition.x < effectPosition.x ? -1f : 1f);
        effect.transform.localScale = scale;
    }
}
