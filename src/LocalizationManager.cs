using System.Collections.Generic;

/// <summary>
/// The texts of the game in the current language.
/// </summary>
public static class LocalizationManager
{
    /// <summary>
    /// The texts by key, read from Data/strings.csv (columns key,text) on first use.
    /// </summary>
    private static Dictionary<string, string> strings;

    /// <summary>
    /// The localized text of the key, e.g. "hint_1_1".
    /// </summary>
    public static string GetLocalizedString(string key)
    {
        if (strings == null)
        {
            strings = Load();
        }
        if (!strings.TryGetValue(key, out string text))
        {
            throw new KeyNotFoundException($"No text \"{key}\" in Data/strings.csv");
        }
        return text;
    }

    private static Dictionary<string, string> Load()
    {
        string[,] grid = ConfigManager.ReadGrid("strings.csv");
        Dictionary<string, string> texts = new Dictionary<string, string>();
        // Row 0 is the header.
        for (int row = 1; row < grid.GetLength(1); row++)
        {
            string key = ConfigManager.Cell(grid, 0, row);
            if (key.Length > 0)
            {
                texts[key] = ConfigManager.Cell(grid, 1, row);
            }
        }
        return texts;
    }
}
