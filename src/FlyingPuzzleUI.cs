using System.Collections;
using UnityEngine;

/// <summary>
/// The puzzle icon that flies over the main canvas to the level-state indicator when a puzzle
/// piece is taken.
/// </summary>
public class FlyingPuzzleUI : MonoBehaviour
{
    /// <summary>
    /// Flies the icon from one screen position to another at the given speed (units per second),
    /// one step per frame; a caller yields on it until the icon has arrived.
    /// </summary>
    public IEnumerator DoFly(float speed, Vector3 from, Vector3 to)
    {
        transform.position = from;
        while (transform.position != to)
        {
            yield return null;
            transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
        }
    }
}
