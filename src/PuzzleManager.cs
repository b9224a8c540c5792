/*
 * Tracks which levels' puzzles are collected, storing the flags in UserData, rewarding first-time
 * collection and notifying subscribers.
 */
using System;
using UnityEngine;

public class PuzzleManager : LocalSingletonBehaviour<PuzzleManager>
{
    public const int MAX_PUZZLES = 50;
    public bool CanTakePuzzlesOnLevel = true;

    public event Action<int> OnPuzzleStatusChanged = (a) => { };

    public int GetCountPickedPuzzles()
    {
        int count = 0;
        // Levels are numbered 1 to MAX_PUZZLES inclusive.
        for (int i = 1; i <= MAX_PUZZLES; i++)
        {
            count += GlobalSingletonBehaviour<UserData>.I.GetPuzzleStatus(i) ? 1 : 0;
        }
        return count;
    }

    public bool GetPuzzleStatus(int level)
    {
        return GlobalSingletonBehaviour<UserData>.I.GetPuzzleStatus(level);
    }

    public void ChangePuzzleStatus(int level)
    {
        // The award is given only on first collection, but the event fires on every call.
        if (!GetPuzzleStatus(level))
        {
            GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward("award_puzzle", 1);
        }
        GlobalSingletonBehaviour<UserData>.I.SetPuzzleStatus(level, true);
        OnPuzzleStatusChanged(level);
    }

}
