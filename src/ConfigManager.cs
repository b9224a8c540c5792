using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The game's configuration (actions, their costs, yields and durations; the resources' prices
/// and kinds; the levels), reached through Instance. It reads the CSV files of the Data folder
/// next to the assembly on first use.
/// </summary>
public class ConfigManager
{
    private static ConfigManager instance;

    private readonly Dictionary<string, PlayerAction> playerActions = new Dictionary<string, PlayerAction>();
    private readonly Dictionary<Resource.Types, int> resourcePrices = new Dictionary<Resource.Types, int>();
    private readonly HashSet<Resource.Types> rawResources = new HashSet<Resource.Types>();
    private readonly HashSet<Resource.Types> storedResources = new HashSet<Resource.Types>();
    private readonly Dictionary<int, LevelData> levels = new Dictionary<int, LevelData>();

    public static ConfigManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConfigManager();
            }
            return instance;
        }
    }

    private ConfigManager()
    {
        LoadActions();
        LoadResources();
        LoadLevels();
    }

    /// <summary>
    /// The config entry of an action key, e.g. "act_build_barn01". Each call returns a fresh copy,
    /// so a caller may change it without touching the config.
    /// </summary>
    public PlayerAction GetPlayerAction(string actionKey)
    {
        PlayerAction playerAction = FindPlayerAction(actionKey);
        return new PlayerAction
        {
            NeedResources = ObjectCopier.Clone(playerAction.NeedResources),
            GiveResources = ObjectCopier.Clone(playerAction.GiveResources),
            Duration = playerAction.Duration
        };
    }

    /// <summary>
    /// The configured duration of an action key, in seconds.
    /// </summary>
    public float GetDurationAction(string actionKey)
    {
        return FindPlayerAction(actionKey).Duration;
    }

    /// <summary>
    /// The settings of a level (1 to 5).
    /// </summary>
    public LevelData GetLevelData(int level)
    {
        if (!levels.TryGetValue(level, out LevelData levelData))
        {
            throw new KeyNotFoundException($"No level {level} in Data/levels.csv");
        }
        return levelData;
    }

    /// <summary>
    /// The coin price of one unit of the type; 0 when it has none.
    /// </summary>
    public int GetResourcePrice(Resource.Types type)
    {
        return resourcePrices.TryGetValue(type, out int price) ? price : 0;
    }

    /// <summary>
    /// Whether the type is a raw resource that the trading post sells.
    /// </summary>
    public bool IsRawResource(Resource.Types type)
    {
        return rawResources.Contains(type);
    }

    /// <summary>
    /// Whether the type takes room in the storage (coins, for example, do not).
    /// </summary>
    public bool IsStoredResource(Resource.Types type)
    {
        return storedResources.Contains(type);
    }

    private PlayerAction FindPlayerAction(string actionKey)
    {
        if (actionKey == null || !playerActions.TryGetValue(actionKey, out PlayerAction playerAction))
        {
            throw new KeyNotFoundException($"No player action \"{actionKey}\" in Data/actions.csv");
        }
        return playerAction;
    }

    /// <summary>
    /// actions.csv: key, duration, need, give. An obstacle's row gives only its crew: its goods
    /// are set per level in levels.csv.
    /// </summary>
    private void LoadActions()
    {
        string[,] grid = ReadGrid("actions.csv");
        for (int row = 1; row < grid.GetLength(1); row++)
        {
            string key = Cell(grid, 0, row);
            if (key.Length == 0)
            {
                continue;
            }
            playerActions[key] = new PlayerAction
            {
                Duration = float.Parse(Cell(grid, 1, row), CultureInfo.InvariantCulture),
                NeedResources = ParseResources(Cell(grid, 2, row)),
                GiveResources = ParseResources(Cell(grid, 3, row))
            };
        }
    }

    /// <summary>
    /// resources.csv: type, price, raw (1 when the trading post sells it), stored (1 when it takes
    /// room in the storage).
    /// </summary>
    private void LoadResources()
    {
        string[,] grid = ReadGrid("resources.csv");
        for (int row = 1; row < grid.GetLength(1); row++)
        {
            string typeName = Cell(grid, 0, row);
            if (typeName.Length == 0)
            {
                continue;
            }
            Resource.Types type = ParseType(typeName);
            resourcePrices[type] = int.Parse(Cell(grid, 1, row));
            if (Cell(grid, 2, row) == "1")
            {
                rawResources.Add(type);
            }
            if (Cell(grid, 3, row) == "1")
            {
                storedResources.Add(type);
            }
        }
    }

    /// <summary>
    /// levels.csv: level, kind, name, value, extra. The kinds: resources (value: the start stock),
    /// workers and additional_workers (value: a count), task (name: the task key, value: the
    /// count), building_task (name: the building, value: its level), slot (name: the slot,
    /// value: its level at start, extra: the offered buildings as "name:maxLevel ..."), obstacle
    /// (name: the obstacle, value: its cost in goods, extra: its yield) and market (name: the
    /// market's slot, value: what one trade takes, extra: what it gives; one row per trade).
    /// </summary>
    private void LoadLevels()
    {
        string[,] grid = ReadGrid("levels.csv");
        for (int row = 1; row < grid.GetLength(1); row++)
        {
            string levelText = Cell(grid, 0, row);
            if (levelText.Length == 0)
            {
                continue;
            }
            int level = int.Parse(levelText);
            if (!levels.TryGetValue(level, out LevelData levelData))
            {
                levelData = new LevelData { Level = level };
                levels.Add(level, levelData);
            }

            string kind = Cell(grid, 1, row);
            string name = Cell(grid, 2, row);
            string value = Cell(grid, 3, row);
            string extra = Cell(grid, 4, row);
            switch (kind)
            {
                case "resources":
                    levelData.StartResources.AddRange(ParseResources(value));
                    break;
                case "workers":
                    levelData.StartWorkers = int.Parse(value);
                    break;
                case "additional_workers":
                    levelData.AdditionalWorkers = int.Parse(value);
                    break;
                case "task":
                    levelData.Tasks.Add(new LevelTask { Key = name, Target = int.Parse(value) });
                    break;
                case "building_task":
                    levelData.BuildingTasks.Add(new LevelTask { Key = name, Target = int.Parse(value) });
                    break;
                case "slot":
                    levelData.Slots[name] = ParseSlot(value, extra);
                    break;
                case "obstacle":
                    levelData.Obstacles[name] = new PlayerAction
                    {
                        NeedResources = ParseResources(value),
                        GiveResources = ParseResources(extra)
                    };
                    break;
                case "market":
                    if (!levelData.MarketTrades.TryGetValue(name, out List<PlayerAction> trades))
                    {
                        trades = new List<PlayerAction>();
                        levelData.MarketTrades.Add(name, trades);
                    }
                    trades.Add(new PlayerAction
                    {
                        NeedResources = ParseResources(value),
                        GiveResources = ParseResources(extra)
                    });
                    break;
                default:
                    throw new FormatException($"Unknown kind \"{kind}\" in row {row + 1} of Data/levels.csv");
            }
        }
    }

    private static LevelSlot ParseSlot(string level, string buildActions)
    {
        LevelSlot slot = new LevelSlot { Level = int.Parse(level) };
        foreach (string item in buildActions.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = item.Split(':');
            slot.BuildActions.Add((parts[0], int.Parse(parts[1])));
        }
        return slot;
    }

    /// <summary>
    /// Reads a list written as "Coin:10 Worker:1"; an empty text gives an empty list.
    /// </summary>
    private static List<Resource> ParseResources(string text)
    {
        List<Resource> resources = new List<Resource>();
        foreach (string item in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = item.Split(':');
            if (parts.Length != 2)
            {
                throw new FormatException($"Bad resource \"{item}\" in \"{text}\": write it as Type:Count");
            }
            resources.Add(new Resource(ParseType(parts[0]), int.Parse(parts[1])));
        }
        return resources;
    }

    private static Resource.Types ParseType(string typeName)
    {
        if (!Enum.TryParse(typeName, out Resource.Types type))
        {
            throw new FormatException($"Unknown resource type \"{typeName}\" in the game's data");
        }
        return type;
    }

    /// <summary>
    /// The grid of a CSV file of the Data folder (also read by LocalizationManager and
    /// ProjectSettings).
    /// </summary>
    internal static string[,] ReadGrid(string fileName)
    {
        return CsvParser.SplitCsvGrid(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", fileName)));
    }

    /// <summary>
    /// The trimmed text of a cell; cells past a row's end are null in the grid and read as empty.
    /// </summary>
    internal static string Cell(string[,] grid, int column, int row)
    {
        return (grid[column, row] ?? string.Empty).Trim();
    }
}
