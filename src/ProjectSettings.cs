using System;
using System.IO;

/// <summary>
/// The product's settings, read from Data/settings.csv (key,value; 1 or 0). The environment
/// settings GAME_COLLECTOR and GAME_ALL_LEVELS (1 or 0) override the file for a run.
/// </summary>
public class ProjectSettings : GlobalSingletonBehaviour<ProjectSettings>
{
    private const string FILE_NAME = "settings.csv";

    /// <summary>
    /// The collector edition: each level holds its puzzle piece.
    /// </summary>
    public bool isLORVOZA_Collector;

    /// <summary>
    /// Every level of the game is enabled; it raises some award targets.
    /// </summary>
    public bool isAllLevelsEnabled;

    private void Awake()
    {
        string[,] grid = ConfigManager.ReadGrid(FILE_NAME);
        isLORVOZA_Collector = ReadFlag(grid, "isLORVOZA_Collector", "GAME_COLLECTOR");
        isAllLevelsEnabled = ReadFlag(grid, "isAllLevelsEnabled", "GAME_ALL_LEVELS");
    }

    private static bool ReadFlag(string[,] grid, string key, string environmentName)
    {
        string value = Environment.GetEnvironmentVariable(environmentName);
        for (int row = 1; string.IsNullOrEmpty(value) && row < grid.GetLength(1); row++)
        {
            if (ConfigManager.Cell(grid, 0, row) == key)
            {
                value = ConfigManager.Cell(grid, 1, row);
            }
        }
        if (value == null)
        {
            throw new InvalidDataException($"No {key} in Data/{FILE_NAME} and no {environmentName} setting");
        }
        value = value.Trim();
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
    }
}
