using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The puzzle icon that flies over the main canvas to the level-state indicator when a puzzle
/// piece is taken.
/// </summary>
public class FlyingPuzzleUI : MonoBehaviour
{
    /// <summary>
    /// Flies the icon from one screen position to another at the given speed; a caller yields on
    /// it until the icon has arrived.
    /// </summary>
    public IEnumerator DoFly(float speed, Vector3 from, Vector3 to)
    {
        throw new NotImplementedException("issue 6: move the icon from 'from' to 'to' at speed units per second, one step per frame, and end on arrival");
    }
}
