/*
 * Keeps a fixed table of award keys and their level thresholds, built once by the static
 * constructor the first time AwardTargets is used. GetTargets returns one key's thresholds and
 * GetTargetKeys lists the keys. Award and AwardUnlockTarget are plain holders for a key with
 * either a value or a level and target. The constructor reads the project settings singleton, so
 * that singleton must exist before AwardTargets is first touched. The star, puzzle and reader
 * thresholds stay fixed at whatever that setting was at that moment.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Награда.
/// </summary>
public class Award
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public Award(string key, int value)
    {
        Key = key;
        Value = value;
    }

    /// <summary>
    /// Ключ награды.
    /// </summary>
    public string Key;

    /// <summary>
    /// Значение награды.
    /// </summary>
    public int Value;
}

/// <summary>
/// Цель разблокировки новой награды.
/// </summary>
public class  AwardUnlockTarget
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public AwardUnlockTarget(string key, int level, int target)
    {
        Key = key;
        Level = level;
        Target = target;
    }

    /// <summary>
    /// Ключь награды.
    /// </summary>
    public string Key;

    /// <summary>
    /// Уровень новой награды.
    /// </summary>
    public int Level;

    /// <summary>
    /// Значение, которое необходимо достичь, чтобы разблокировать следующую награду.
    /// </summary>
    public int Target;
}

/// <summary>
/// Параметры всех наград.
/// </summary>
public static class AwardTargets
{
    // StaticConstructor
    static AwardTargets()
    {
        // Each array lists thresholds in rising order, one per level; most awards have three
        // levels, while reader and collector have one.
        Dictionary<string, int[]> t = new Dictionary<string, int[]>();
        t.Add("award_bread",     new int[] { 50, 250, 500 });
        t.Add("award_cheese",    new int[] { 50, 250, 500 });
        t.Add("award_cloth",     new int[] { 50, 250, 500 });
        t.Add("award_clover",    new int[] { 50, 250, 500 });
        t.Add("award_flour",     new int[] { 50, 250, 500 });
        t.Add("award_gem",       new int[] { 50, 250, 500 });
        t.Add("award_gemrough",  new int[] { 50, 250, 500 });
        t.Add("award_jewelry",   new int[] { 50, 250, 500 });
        t.Add("award_milk",      new int[] { 50, 250, 500 });
        t.Add("award_wheat",     new int[] { 50, 250, 500 });
        t.Add("award_wool",      new int[] { 50, 250, 500 });
        t.Add("award_yarn",      new int[] { 50, 250, 500 });
        // With all levels enabled the last star threshold is 55, otherwise 40; puzzle and reader
        // below switch the same way.
        t.Add("award_stars",     new int[] { 5, 20, (GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled ? 55 : 40)});
        t.Add("award_bonus",     new int[] { 5, 10, 15 });
        t.Add("award_puzzle",    new int[] { 10, 25, (GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled ? 50 : 40) });
        t.Add("award_reader",    new int[] { (GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled ? 6 : 5), });
        t.Add("award_collector", new int[] { 0, });
        Targets = t;
    }

    // Targets
    private static Dictionary<string, int[]> Targets;
    public static int[] GetTargets(string key)
    {
        // award_jewel is an alias, so it reads the award_jewelry entry.
        if(key == "award_jewel")
        {
            key = "award_jewelry";
        }

        if(Targets.ContainsKey(key))
        {
            // The stored array itself is returned, not a copy, so writing into it changes the
            // table for every later caller.
            return Targets[key];
        }
        // Unknown keys give null, so callers must check before indexing.
        return null;
    }

    // GetTargetKeys
    public static string[] GetTargetKeys()
    {
        // Only real table keys are listed; the award_jewel alias is not among them.
        return Targets.Keys.ToArray();
    }
}
