using UnityEngine;

/// <summary>
/// One building slot of the level: it holds the building standing on it, or the empty building
/// place when no building stands there.
/// </summary>
public class BuildingObjectController : MonoBehaviour
{
    /// <summary>
    /// The building on this slot; null while the slot is empty.
    /// </summary>
    public BuildingObject BaseBuildingObject;

    /// <summary>
    /// The building place of this slot.
    /// </summary>
    public BuildingPlace BuildingPlace;
}
