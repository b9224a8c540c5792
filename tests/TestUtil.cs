using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

public static class TestUtil
{
    /// <summary>
    /// Every test saves its player data under a new temporary folder, never the user's own.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporarySaveFolder()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_FOLDER", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// Sets a serialized field (private ones included) as Unity's serializer does before Awake.
    /// </summary>
    public static T Set<T>(this T target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
