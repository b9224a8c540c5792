/*
 * A global singleton component holding two bonus values set in the inspector, building cost and
 * production speed, read through getters.
 */
using UnityEngine;

public class GameBonusesManager : GlobalSingletonBehaviour<GameBonusesManager>
{
    /// <summary>
    /// Percent values: 25 means 25 percent.
    /// </summary>
    [SerializeField] private float buildingCostBonus;
    [SerializeField] private float productionSpeedBonus;

    /// <summary>
    /// Returns the raw percent, not a fraction.
    /// </summary>
    public float GetBuildingCostBonusValue()
    {
        return buildingCostBonus;
    }

    public float GetProductionSpeedBonusValue()
    {
        return productionSpeedBonus;
    }
}
