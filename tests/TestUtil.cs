using System;
using System.IO;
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
}
