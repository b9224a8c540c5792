/*
 * Keeps the player's picked puzzle pieces, award progress and levels, and slot prize counts in one
 * object that is loaded from JSON on first access and then cached. Each setter rewrites the whole
 * file at once, and getters answer 0 or false for keys never stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved data, kept across runs in user_data.json under the folder that the
/// GAME_SAVE_FOLDER environment setting names (else the user's application data folder).
/// </summary>
public class UserData : GlobalSingletonBehaviour<UserData>
{
    private const string FILE_NAME = "user_data.json";

    private class SavedData
    {
        public Dictionary<int, bool> Puzzles = new Dictionary<int, bool>();
        public Dictionary<string, int> AwardProgress = new Dictionary<string, int>();
        public Dictionary<string, int> AwardLevels = new Dictionary<string, int>();
        public Dictionary<SlotPrizeType, int> SlotPrizes = new Dictionary<SlotPrizeType, int>();
    }

    /// <summary>
    /// Null until Data first runs; after that, changes made to the file on disk are not read again.
    /// </summary>
    private SavedData data;

    public static string SaveFolder
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SAVE_FOLDER");
            // An unset or empty setting falls back to a TimeManagementGame folder under the local
            // application data folder.
            return string.IsNullOrEmpty(folder)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TimeManagementGame")
                : folder;
        }
    }

    private SavedData Data
    {
        get
        {
            if (data == null)
            {
                var path = Path.Combine(SaveFolder, FILE_NAME);
                // A missing file starts an empty record rather than failing.
                data = File.Exists(path) ? JsonConvert.DeserializeObject<SavedData>(File.ReadAllText(path)) : new SavedData();
            }
            return data;
        }
    }

    public int GetSlotPrizeValue(SlotPrizeType type)
    {
        return Data.SlotPrizes.TryGetValue(type, out var value) ? value : 0;
    }

    public bool GetPuzzleStatus(int puzzleId)
    {
        return Data.Puzzles.TryGetValue(puzzleId, out var picked) && picked;
    }

    public void SetPuzzleStatus(int puzzleId, bool picked)
    {
        Data.Puzzles[puzzleId] = picked;
        Save();
    }

    public int GetAwardProgress(string awardKey)
    {
        return Data.AwardProgress.TryGetValue(awardKey, out var progress) ? progress : 0;
    }

    public int GetAwardLevel(string awardKey)
    {
        return Data.AwardLevels.TryGetValue(awardKey, out var level) ? level : 0;
    }

    public void SetAward(string awardKey, int progress, int level)
    {
        // Progress and level are stored together and saved in one write.
        Data.AwardProgress[awardKey] = progress;
        Data.AwardLevels[awardKey] = level;
        Save();
    }

    private void Save()
    {
        // Creates the folder on the first save; an existing folder is left as it is.
        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, FILE_NAME), JsonConvert.SerializeObject(Data, Formatting.Indented));
    }
}
