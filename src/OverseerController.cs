using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Dispatches the workers: it keeps the orders given to objects, sends free workers along node
/// paths and takes them back when they come home.
/// </summary>
public class OverseerController : LocalSingletonBehaviour<OverseerController>
{
    /// <summary>
    /// The level's path nodes, handed over by the scene before it activates.
    /// </summary>
    public List<Node> Nodes = new List<Node>();

    /// <summary>
    /// The orders waiting for free workers, marked on the map by flags.
    /// </summary>
    public List<Flag> Flags = new List<Flag>();

    /// <summary>
    /// The orders that workers are carrying out.
    /// </summary>
    public List<Flag> OrderObjects = new List<Flag>();

    [SerializeField] private GameObject objectFlagPrefab;
    [SerializeField] private Vector3 offsetObjectFlag;
    [SerializeField] private NoPathController noPathController;
    [SerializeField] private GameObject noPathMarkerPrefab;
    [SerializeField] private int countNoPathMarkers = 5;
    [SerializeField] private float noPathGrowSpeed = 1f;
    [SerializeField] private float noPathShrinkSpeed = 2f;
    /// <summary>
    /// Longer than the markers take to grow and shrink, so NoPathWorker ends before they go.
    /// </summary>
    [SerializeField] private float noPathDestroyDelay = 1.5f;

    /// <summary>
    /// The flag shown on the map for each order, waiting or running.
    /// </summary>
    private readonly Dictionary<Flag, ObjectFlag> objectFlags = new Dictionary<Flag, ObjectFlag>();

    /// <summary>
    /// The workers of each running order who have not finished their part yet.
    /// </summary>
    private readonly Dictionary<Flag, int> orderWorkers = new Dictionary<Flag, int>();

    private bool dispatching;

    /// <summary>
    /// Raised when an object is added to the orders.
    /// </summary>
    public event Action<BaseInObject> OnObjectAddedInOrder;

    /// <summary>
    /// Raised when a worker is back home from the object it worked.
    /// </summary>
    public event Action<BaseInObject> OnArriveHomeEvent;

    private BuildingObject TownHall => LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject;

    private void Awake()
    {
        if (noPathController == null)
        {
            noPathController = GetComponent<NoPathController>();
        }
    }

    /// <summary>
    /// A waiting order starts as soon as enough workers are free, including workers walking home
    /// with an empty backpack.
    /// </summary>
    private void Update()
    {
        if (Flags.Count > 0)
        {
            Dispatch();
        }
    }

    /// <summary>
    /// The node nearest to the position, or null when the level has no nodes.
    /// </summary>
    public Node GetNearestNode(Vector3 position)
    {
        Node nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (var node in Nodes)
        {
            float distance = Vector2.Distance(node.Position, position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = node;
            }
        }

        return nearest;
    }

    /// <summary>
    /// Called by a worker who is back home from the object it worked.
    /// </summary>
    public void OnArriveHome(BaseInObject workedObject)
    {
        OnArriveHomeEvent?.Invoke(workedObject);
    }

    /// <summary>
    /// Called by a worker who has finished or left its job at the object.
    /// </summary>
    public void RemoveMeFromOrder(BaseInObject obj)
    {
        var order = OrderObjects.FirstOrDefault(x => ReferenceEquals(x.Object, obj));
        if (order == null)
        {
            return;
        }

        orderWorkers[order]--;
        if (orderWorkers[order] > 0)
        {
            return;
        }

        FinishOrder(order);
    }

    /// <summary>
    /// The node path from one node to another (A* over the Neighbours links), both ends included;
    /// a node that is not free blocks unless it is one of the ends. Null when no path exists.
    /// </summary>
    public List<Node> GetPathForCharacter(Node from, Node to)
    {
        if (from == null || to == null)
        {
            return null;
        }

        var cameFrom = new Dictionary<Node, Node>();
        var costs = new Dictionary<Node, float> { { from, 0f } };
        var open = new List<Node> { from };
        var closed = new HashSet<Node>();

        while (open.Count > 0)
        {
            var current = open.OrderBy(x => costs[x] + Vector2.Distance(x.Position, to.Position)).First();
            if (current == to)
            {
                var path = new List<Node> { to };
                while (cameFrom.TryGetValue(path[0], out var previous))
                {
                    path.Insert(0, previous);
                }

                return path;
            }

            open.Remove(current);
            closed.Add(current);

            foreach (var neighbour in current.Neighbours)
            {
                if (closed.Contains(neighbour) || (!neighbour.IsFree && neighbour != to))
                {
                    continue;
                }

                float cost = costs[current] + Vector2.Distance(current.Position, neighbour.Position);
                if (costs.TryGetValue(neighbour, out var knownCost) && knownCost <= cost)
                {
                    continue;
                }

                costs[neighbour] = cost;
                cameFrom[neighbour] = current;
                if (!open.Contains(neighbour))
                {
                    open.Add(neighbour);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Whether the object has an order, waiting or running.
    /// </summary>
    public bool ObjectInOrder(BaseInObject obj)
    {
        return Flags.Any(x => ReferenceEquals(x.Object, obj))
               || OrderObjects.Any(x => ReferenceEquals(x.Object, obj));
    }

    /// <summary>
    /// Orders the action on the object: takes its resources and sends the needed workers, or
    /// queues the order when not enough workers are free.
    /// </summary>
    public void InteractWithObject(BaseInObject obj, BaseObjectAction action)
    {
        if (obj == null || !obj.CanBeUsed())
        {
            return;
        }

        if (GetPathForCharacter(TownHall.Node, obj.Node) == null)
        {
            ShowNoPath(obj);
            return;
        }

        LocalSingletonBehaviour<GameManager>.I.TakeResources(action.NeedResources, obj);

        var order = new Flag(obj, action);
        Flags.Add(order);

        var objectFlag = Instantiate(objectFlagPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform).GetComponent<ObjectFlag>();
        objectFlag.transform.position = obj.Position + offsetObjectFlag;
        objectFlags.Add(order, objectFlag);
        UpdateFlagNumbers();

        OnObjectAddedInOrder?.Invoke(obj);
        Dispatch();
    }

    private void Dispatch()
    {
        if (!dispatching)
        {
            StartCoroutine(DispatchCoroutine());
        }
    }

    /// <summary>
    /// Starts the waiting orders in turn while the town hall has their crews free. An order waits
    /// while its object still has a running order, because an object works one job at a time.
    /// </summary>
    private IEnumerator DispatchCoroutine()
    {
        dispatching = true;

        while (true)
        {
            // Orders whose object is gone (cleared, replaced) or can no longer be used are dropped
            // and give back what they took.
            foreach (var gone in Flags.Where(x => x.Object == null || !x.Object.CanBeUsed()).ToList())
            {
                Flags.Remove(gone);
                RemoveObjectFlag(gone);
                LocalSingletonBehaviour<GameManager>.I.AddResources((gone.Action.NeedResources ?? new List<Resource>()).Clone(), true, null);
            }
            UpdateFlagNumbers();

            var order = Flags.FirstOrDefault(x => !OrderObjects.Any(y => ReferenceEquals(y.Object, x.Object)));
            var overseer = TownHall as IOverseer;
            if (order == null || overseer == null)
            {
                break;
            }

            // An order that needs workers needs one at least, even when its data names no crew.
            int countWorkers = Mathf.Max(1, order.Action.CountNeedWorkers);
            if (overseer.CountWorkers < countWorkers)
            {
                break;
            }

            Flags.Remove(order);
            OrderObjects.Add(order);
            orderWorkers[order] = 0;
            UpdateFlagNumbers();

            var freeWorkers = new CoroutineWithData(this, overseer.GetFreeWorkers(countWorkers, order.Object.Node, order.Action.NeedResources));
            yield return freeWorkers.coroutine;

            var workers = freeWorkers.result as List<BaseWorker> ?? new List<BaseWorker>();
            var townHallNode = TownHall.Node;
            if (order.Object == null)
            {
                // The object went while the workers were gathered: they go back home.
                foreach (var worker in workers)
                {
                    worker.MoveToHome(GetPathForCharacter(worker.LastPassedNode ?? townHallNode, townHallNode));
                }

                workers.Clear();
            }

            orderWorkers[order] = workers.Count;
            foreach (var worker in workers)
            {
                var path = GetPathForCharacter(worker.LastPassedNode ?? townHallNode, order.Object.Node);
                worker.MoveToObject(order.Object, order.Action, path);
            }

            if (workers.Count == 0)
            {
                FinishOrder(order);
            }
        }

        dispatching = false;
    }

    private void FinishOrder(Flag order)
    {
        OrderObjects.Remove(order);
        orderWorkers.Remove(order);
        RemoveObjectFlag(order);
        UpdateFlagNumbers();
    }

    private void RemoveObjectFlag(Flag order)
    {
        if (objectFlags.TryGetValue(order, out var objectFlag))
        {
            objectFlags.Remove(order);
            if (objectFlag != null)
            {
                Destroy(objectFlag.gameObject);
            }
        }
    }

    /// <summary>
    /// Numbers the flags in the order the orders are served: the running ones, then the waiting
    /// ones.
    /// </summary>
    private void UpdateFlagNumbers()
    {
        int number = 1;
        foreach (var order in OrderObjects.Concat(Flags))
        {
            if (objectFlags.TryGetValue(order, out var objectFlag) && objectFlag != null)
            {
                objectFlag.SetNumber(number);
            }

            number++;
        }
    }

    /// <summary>
    /// The no-path feedback: markers on the straight line from the town hall to the object grow,
    /// shrink and go.
    /// </summary>
    private void ShowNoPath(BaseInObject obj)
    {
        GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_path");

        var from = TownHall.Position;
        var to = obj.Position;
        var markers = new List<GameObject>();
        for (int i = 1; i <= countNoPathMarkers; i++)
        {
            var position = Vector3.Lerp(from, to, (float)i / (countNoPathMarkers + 1));
            markers.Add(Instantiate(noPathMarkerPrefab, position, Quaternion.identity));
        }

        noPathController.StartCoroutine(noPathController.NoPathWorker(markers, noPathGrowSpeed, noPathShrinkSpeed));
        noPathController.StartCoroutine(noPathController.DestroyPath(markers, noPathDestroyDelay));
    }
}
