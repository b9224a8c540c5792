using System.Collections.Generic;

/// <summary>
/// The settings of one building slot in a level: the level of the building standing on it at the
/// start (-1 broken, 0 for an empty building place) and the buildings it offers with their
/// maximum level.
/// </summary>
public class LevelSlot
{
    public int Level;
    public List<(string ObjectName, int MaxLevel)> BuildActions = new List<(string ObjectName, int MaxLevel)>();
}
