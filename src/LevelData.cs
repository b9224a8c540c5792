using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The settings of one level read from Data/levels.csv.
/// </summary>
public class LevelData
{
    public int Level;
    public List<Resource> StartResources = new List<Resource>();
    public int StartWorkers;
    public int AdditionalWorkers;

    /// <summary>
    /// Count tasks, e.g. Key "act_produce_bread" with Target 5.
    /// </summary>
    public List<LevelTask> Tasks = new List<LevelTask>();

    /// <summary>
    /// Building tasks: Key is the building's ObjectName, Target the level it must reach.
    /// </summary>
    public List<LevelTask> BuildingTasks = new List<LevelTask>();

    /// <summary>
    /// Keyed by the name of the slot's GameObject.
    /// </summary>
    public Dictionary<string, LevelSlot> Slots = new Dictionary<string, LevelSlot>();

    /// <summary>
    /// The cost (goods only) and yield of each obstacle, keyed by the obstacle's GameObject name.
    /// </summary>
    public Dictionary<string, PlayerAction> Obstacles = new Dictionary<string, PlayerAction>();

    /// <summary>
    /// The trades of each market (NeedResources taken, GiveResources handed out), keyed by the
    /// name of the market's slot.
    /// </summary>
    public Dictionary<string, List<PlayerAction>> MarketTrades = new Dictionary<string, List<PlayerAction>>();

    /// <summary>
    /// The settings of the slot with this name. A copy named like "wheat_field_2" with no row of
    /// its own takes the row of "wheat_field".
    /// </summary>
    public LevelSlot GetSlot(string slotName)
    {
        LevelSlot slot = Find(Slots, slotName);
        if (slot == null)
        {
            throw new KeyNotFoundException($"Level {Level} has no slot \"{slotName}\" in Data/levels.csv");
        }
        return slot;
    }

    /// <summary>
    /// The cost and yield of the obstacle with this name (copies named as in GetSlot share the
    /// row).
    /// </summary>
    public PlayerAction GetObstacle(string obstacleName)
    {
        return Find(Obstacles, obstacleName) ?? throw new KeyNotFoundException($"Level {Level} has no obstacle \"{obstacleName}\" in Data/levels.csv");
    }

    /// <summary>
    /// The trades of the market on the slot with this name (copies named as in GetSlot share the
    /// rows); empty when the level sets none.
    /// </summary>
    public List<PlayerAction> GetMarketTrades(string slotName)
    {
        return Find(MarketTrades, slotName) ?? new List<PlayerAction>();
    }

    private static T Find<T>(Dictionary<string, T> rows, string name) where T : class
    {
        if (rows.TryGetValue(name, out T row))
        {
            return row;
        }
        Match copy = Regex.Match(name, @"^(.+?)_\d+$");
        if (copy.Success && rows.TryGetValue(copy.Groups[1].Value, out row))
        {
            return row;
        }
        return null;
    }
}
