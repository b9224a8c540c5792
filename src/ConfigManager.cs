using System;

/// <summary>
/// The game's configuration (actions, their costs, yields and durations), reached through
/// Instance.
/// </summary>
public class ConfigManager
{
    private static ConfigManager instance;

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

    /// <summary>
    /// The config entry of an action key, e.g. "act_build_barn01".
    /// </summary>
    public PlayerAction GetPlayerAction(string actionKey)
    {
        throw new NotImplementedException("issue 3: return the PlayerAction (NeedResources, GiveResources) configured for the action key, loaded from the game's data");
    }

    /// <summary>
    /// The configured duration of an action key, in seconds.
    /// </summary>
    public float GetDurationAction(string actionKey)
    {
        throw new NotImplementedException("issue 3: return the duration configured for the action key, loaded from the game's data");
    }
}
