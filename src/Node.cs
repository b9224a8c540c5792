using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pathfinding node; OverseerController searches paths over the Neighbours links.
/// </summary>
public class Node
{
    public bool IsFree { get; set; } = true;
    public Vector2 Position { get; set; }
    public List<Node> Neighbours { get; } = new List<Node>();

    public Node(Vector2 position)
    {
        Position = position;
    }

    /// <summary>
    /// Links both ways; linking twice adds no duplicate.
    /// </summary>
    public void Link(Node other)
    {
        if (!Neighbours.Contains(other))
        {
            Neighbours.Add(other);
        }

        if (!other.Neighbours.Contains(this))
        {
            other.Neighbours.Add(this);
        }
    }
}
