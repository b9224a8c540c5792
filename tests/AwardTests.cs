/*
 * Drives the award, puzzle-piece and save features through LevelScene and the engine singletons,
 * checking saved progress, the award window and settings read from environment variables. The
 * constructor points GAME_SAVE_FOLDER at a fresh temporary folder before Engine.Reset, and Dispose
 * restores both variables the tests change, resets again and deletes the folder. Environment
 * variables are shared by the whole process, and the "Engine" collection keeps xUnit from running
 * these tests in parallel with the other classes in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Puzzle pieces, awards, the award screen, the saved player data and the product settings. Each
/// test saves under its own new folder.
/// </summary>
[Collection("Engine")]
public class AwardTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so these hold the values from before the
    /// test for Dispose to put back; a null leaves the variable unset.
    /// </summary>
    private readonly string savedFolder = Environment.GetEnvironmentVariable("GAME_SAVE_FOLDER");
    private readonly string savedCollector = Environment.GetEnvironmentVariable("GAME_COLLECTOR");
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-award-tests-" + Guid.NewGuid().ToString("N"));

    public AwardTests()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_FOLDER", folder);
        Engine.Reset();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_FOLDER", savedFolder);
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", savedCollector);
        Engine.Reset();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    private static UserData Saved => GlobalSingletonBehaviour<UserData>.I;

    private static PanelLevelState LevelState => LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState;

    private static GameObject AwardWindow => LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelGameAward");

    private static string AwardText => AwardWindow.GetComponentInChildren<TextMeshProUGUI>(true).text;

    /// <summary>
    /// Progress starts at 9, so the one piece found here takes award_puzzle to 10, which must reach
    /// level 1 and open the award window while the piece is still flying.
    /// </summary>
    [Fact]
    public void CollectorPieceFliesToIndicatorRaisesPuzzleAwardAndStaysTakenOnNextRun()
    {
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", "1");
        Saved.SetAward("award_puzzle", 9, 0);
        var scene = LevelJobTests.Play(1);
        Assert.Equal("puzzleNotFoundedSprite", LevelState.PuzzleFoundedIndicator.GetComponent<Image>().sprite.name);

        Assert.True(scene.Pointer("click", "puzzle"));
        var flying = LevelScene.Find("flyingPuzzle");
        Assert.NotNull(flying);
        Assert.True(AwardWindow.activeSelf);
        Assert.Equal("New award: award_puzzle, level 1", AwardText);
        scene.Wait(3f);

        // A destroyed Unity object converts to false, so the flying copy must be gone by the end
        // of its flight.
        Assert.False(flying);
        Assert.Null(LevelScene.Find("puzzle"));
        Assert.True(LevelState.PuzzleFoundedEffect.gameObject.activeSelf);
        Assert.Equal("puzzleFoundedSprite", LevelState.PuzzleFoundedIndicator.GetComponent<Image>().sprite.name);

        // Reloading must neither show the piece again nor count it twice, while level 2 still has
        // its own piece.
        LevelScene.Load(1);
        Assert.Null(LevelScene.Find("puzzle"));
        Assert.Equal(10, Saved.GetAwardProgress("award_puzzle"));
        LevelScene.Load(2);
        Assert.NotNull(LevelScene.Find("puzzle"));
    }

    [Fact]
    public void OtherEditionShowsNoPieceAndNoIndicator()
    {
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", "0");
        LevelScene.Load(1);

        Assert.Null(LevelScene.Find("puzzle"));
        Assert.False(LevelState.PuzzleFoundedIndicator.gameObject.activeSelf);
    }

    /// <summary>
    /// Starting at 48, one level-1 harvest brings home 2 wheat and makes 50, which the test expects
    /// to reach level 1 with 250 as the next target.
    /// </summary>
    [Fact]
    public void ProducingEnoughWheatRaisesTheAwardOnceAndTheAwardScreenShowsIt()
    {
        Saved.SetAward("award_wheat", 48, 0);
        var scene = LevelJobTests.Play(1);
        scene.Pointer("click", "wheat_field");
        scene.Pointer("click", "act_work_wheat_field01");
        scene.Wait(15f);

        Assert.True(AwardWindow.activeSelf);
        Assert.Equal("New award: award_wheat, level 1", AwardText);
        // Without includeInactive only active images are returned, so Single demands exactly one
        // visible image.
        Assert.Equal("award_wheat_1", AwardWindow.GetComponentsInChildren<Image>().Single().sprite.name);
        scene.Pointer("click", "Ok");
        Assert.False(AwardWindow.activeSelf);

        var screen = AwardScene.Load();
        Assert.Equal("award_wheat_1", LevelScene.Find("award_wheat").GetComponent<Image>().sprite.name);
        Assert.Equal("award_locked", LevelScene.Find("award_bread").GetComponent<Image>().sprite.name);
        Assert.Null(LevelScene.Find("AwardInfo"));
        Assert.True(screen.Pointer("hover", "award_wheat"));
        Assert.Contains("award_wheat: level 1 of 3, progress 50, next target 250", screen.Look());
        screen.Pointer("leave", "award_wheat");
        Assert.Null(LevelScene.Find("AwardInfo"));
    }

    /// <summary>
    /// UpdateAward adds to saved progress: 49 stays at level 0; adding 251 gives 300, crossing two
    /// thresholds in one call for level 2 and a single window; adding 100 (400) opens nothing;
    /// adding 1000 (1400) gives level 3.
    /// </summary>
    [Fact]
    public void AwardLevelCountsTheThresholdsCrossedAndOpensThePanelOnlyOnANewLevel()
    {
        LevelScene.Load(1);
        var awards = GlobalSingletonBehaviour<AwardHandler>.I;

        awards.UpdateAward("award_cheese", 49);
        Assert.Equal(0, Saved.GetAwardLevel("award_cheese"));
        Assert.False(AwardWindow.activeSelf);

        awards.UpdateAward("award_cheese", 251);
        Assert.Equal((300, 2), (Saved.GetAwardProgress("award_cheese"), Saved.GetAwardLevel("award_cheese")));
        Assert.Equal("New award: award_cheese, level 2", AwardText);
        AwardWindow.GetComponent<PanelGameAward>().Ok();

        awards.UpdateAward("award_cheese", 100);
        Assert.False(AwardWindow.activeSelf);
        awards.UpdateAward("award_cheese", 1000);
        Assert.Equal((1400, 3), (Saved.GetAwardProgress("award_cheese"), Saved.GetAwardLevel("award_cheese")));

        awards.UpdateAward("award_coin", 5);
        Assert.Equal(0, Saved.GetAwardProgress("award_coin"));
    }

    [Fact]
    public void SavedDataOutlivesTheSceneAndSlotPrizesAreReadFromIt()
    {
        Saved.SetPuzzleStatus(3, true);
        Saved.SetAward("award_milk", 60, 1);
        Engine.Reset();

        Assert.True(Saved.GetPuzzleStatus(3));
        Assert.False(Saved.GetPuzzleStatus(4));
        Assert.Equal((60, 1), (Saved.GetAwardProgress("award_milk"), Saved.GetAwardLevel("award_milk")));
        Assert.Equal(1f, SlotUtils.GetSlotPrizeValue(SlotPrizeType.Hammer));

        // Replaces the whole save file: a Hammer count of 25 gives 1.10, as in the DataTests table
        // (checked to 3 decimal places), and puzzle 3 reads false because the new file no longer
        // lists it.
        File.WriteAllText(Path.Combine(folder, "user_data.json"), "{\"SlotPrizes\": {\"Hammer\": 25}}");
        Engine.Reset();
        Assert.Equal(1.1f, SlotUtils.GetSlotPrizeValue(SlotPrizeType.Hammer), 3);
        Assert.False(Saved.GetPuzzleStatus(3));
    }

    /// <summary>
    /// With the variable unset both flags come from the shipped file; "1" plus a reset switches the
    /// collector flag on.
    /// </summary>
    [Fact]
    public void SettingsComeFromTheShippedFileAndEachRunMayOverrideThem()
    {
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", null);
        Engine.Reset();
        Assert.False(GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector);
        Assert.False(GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled);
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", "1");
        Engine.Reset();
        Assert.True(GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector);

        // The award targets read isAllLevelsEnabled once per run, so each setting gets its own run.
        Assert.Contains("next target 5", RunAwardScreen("0"));
        Assert.Contains("next target 6", RunAwardScreen("1"));
    }

    /// <summary>
    /// Runs Start.dll from the test output folder as a separate process with the "awards" argument;
    /// the child inherits this process's environment, GAME_COLLECTOR included, plus this test's
    /// save folder and GAME_ALL_LEVELS.
    /// </summary>
    private string RunAwardScreen(string allLevels)
    {
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
        start.ArgumentList.Add("awards");
        start.Environment["GAME_SAVE_FOLDER"] = folder;
        start.Environment["GAME_ALL_LEVELS"] = allLevels;
        using var process = Process.Start(start);
        // Hover the reader award, print the look and quit; closing standard input ends the
        // commands.
        process.StandardInput.Write("hover award_reader\nlook\nquit\n");
        process.StandardInput.Close();
        // Reading all output before WaitForExit keeps the child from blocking on a full pipe while
        // this process waits for it.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
