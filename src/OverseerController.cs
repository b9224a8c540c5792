using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dispatches the workers: it keeps the orders given to objects, sends free workers along node
/// paths and takes them back when they come home.
/// </summary>
public class OverseerController : LocalSingletonBehaviour<OverseerController>
{
    /// <summary>
    /// The orders waiting for free workers, marked on the map by flags.
    /// </summary>
    public List<Flag> Flags = new List<Flag>();

    /// <summary>
    /// The orders that workers are carrying out.
    /// </summary>
    public List<Flag> OrderObjects = new List<Flag>();

    /// <summary>
    /// Raised when an object is added to the orders.
    /// </summary>
    public event Action<BaseInObject> OnObjectAddedInOrder;

    /// <summary>
    /// Raised when a worker is back home from the object it worked.
    /// </summary>
    public event Action<BaseInObject> OnArriveHomeEvent;

    /// <summary>
    /// Called by a worker who is back home from the object it worked.
    /// </summary>
    public void OnArriveHome(BaseInObject workedObject)
    {
        throw new NotImplementedException("issue 3: raise OnArriveHomeEvent for the worked object and send the freed worker to the next waiting order");
    }

    /// <summary>
    /// Called by a worker who has finished or left its job at the object.
    /// </summary>
    public void RemoveMeFromOrder(BaseInObject obj)
    {
        throw new NotImplementedException("issue 3: remove the object's order once its workers are done with it");
    }

    /// <summary>
    /// The node path from one node to another.
    /// </summary>
    public List<Node> GetPathForCharacter(Node from, Node to)
    {
        throw new NotImplementedException("issue 3: find the node path between the two nodes through free nodes (Neighbours, IsFree)");
    }

    /// <summary>
    /// Whether the object has an order, waiting or running.
    /// </summary>
    public bool ObjectInOrder(BaseInObject obj)
    {
        throw new NotImplementedException("issue 3: whether the object has a waiting or running order");
    }

    /// <summary>
    /// Orders the action on the object: takes its resources and sends the needed workers, or
    /// queues the order when not enough workers are free.
    /// </summary>
    public void InteractWithObject(BaseInObject obj, BaseObjectAction action)
    {
        throw new NotImplementedException("issue 3: take the action's NeedResources, raise OnObjectAddedInOrder and send the needed free workers on a node path, or queue the order under a flag; refuse with the no-path feedback when no path exists");
    }
}
