/*
 * Plays each level's tutorial hint by hint. After every click or wait, it checks that the text
 * screen from LevelScene.Look shows the expected localized hint and arrow. At the end it checks
 * that the tutorial has stopped and lifted all its blocks. The helpers fetch the tutorial, block
 * controller, selection and order count from scene singletons on each use, so they follow
 * whichever level is loaded. The waits let a timed step or a job finish before the next check, and
 * a shorter one can find the earlier hint still showing. Two further facts test blocking and the
 * tutorials' notification observers directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tutorials of levels 1 to 5, each played from the level's start through the start's scene
/// (LevelScene) by following its hints; the blocking they rest on and the notifications they
/// observe.
/// </summary>
[Collection("Engine")]
public class TutorialTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reads the value in place before each
    /// test's own change, and Dispose puts it back.
    /// </summary>
    private readonly string savedCollector = Environment.GetEnvironmentVariable("GAME_COLLECTOR");

    public TutorialTests()
    {
        // The edition without puzzle pieces: Tutorial01 ends after its build step.
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", "0");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_COLLECTOR", savedCollector);
    }

    /// <summary>
    /// The first BaseTutorial in the scene; in Unity this is null when there is none.
    /// </summary>
    private static BaseTutorial Tutorial => Object.FindObjectOfType<BaseTutorial>();

    private static GamePlayBlockController Block => LocalSingletonBehaviour<GamePlayBlockController>.I;

    private static ISelectableObject Selected => LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject;

    /// <summary>
    /// Pending work counted as placed flags plus ordered objects, so a refused click leaves the
    /// count unchanged.
    /// </summary>
    private static int Orders => LocalSingletonBehaviour<OverseerController>.I.Flags.Count + LocalSingletonBehaviour<OverseerController>.I.OrderObjects.Count;

    /// <summary>
    /// Asserts that the click was delivered, using the name as the failure message, then runs the
    /// scene for wait seconds. Clicks that are expected to be refused call Pointer directly
    /// instead.
    /// </summary>
    private static void Click(LevelScene scene, string name, float wait = 0.2f)
    {
        Assert.True(scene.Pointer("click", name), name);
        scene.Wait(wait);
    }

    /// <summary>
    /// The screen shows the hint's text and the arrow.
    /// </summary>
    private static void Shows(LevelScene scene, string hintKey, string arrow)
    {
        // The hint must appear as a quoted text attribute holding the localized string. The arrow
        // is matched as a substring, so "Arrow Left" also matches a longer label or one followed
        // by a position.
        string look = scene.Look();
        Assert.Contains($"text=\"{LocalizationManager.GetLocalizedString(hintKey)}\"", look);
        Assert.Contains(arrow, look);
    }

    /// <summary>
    /// Any "Arrow" text fails here, ArrowUI included, as does any hint or any blocked object or UI.
    /// </summary>
    private static void Stopped(LevelScene scene)
    {
        Assert.False(Tutorial.IsRunning);
        string look = scene.Look();
        Assert.Contains("-- Blocked by the tutorial: objects: none; UI: none", look);
        Assert.DoesNotContain("Hint @", look);
        Assert.DoesNotContain("Arrow", look);
    }

    [Fact]
    public void Tutorial01HarvestsWaterSellsAndBuilds()
    {
        var scene = LevelScene.Load(1);
        Assert.True(Tutorial is Tutorial01 && Tutorial.IsRunning);
        Shows(scene, "hint_1_1", "Arrow RightTop");
        // Only wheat_field is open at first, so the click on wheat_field_2 selects nothing.
        scene.Pointer("click", "wheat_field_2");
        Assert.Null(Selected);
        Click(scene, "wheat_field");
        Shows(scene, "hint_1_2", "ArrowUI Top");
        // A click on empty ground keeps wheat_field selected while the tutorial runs.
        Click(scene, "VoidHightlightChecker");
        Assert.Equal("wheat_field", ((Component)Selected).name);
        Click(scene, "act_work_wheat_field01");
        // While the field works the arrow is replaced by a blocked mark. After 12 seconds the
        // harvest has left the field with no water, and the repair step follows.
        Shows(scene, "hint_1_3", "blocked");
        scene.Wait(12f);
        Shows(scene, "hint_1_4", "Arrow RightTop");
        Assert.Equal(0, LevelScene.Find("wheat_field").GetComponent<WheatFieldObject>().CurrentWater);
        Click(scene, "wheat_field");
        Shows(scene, "hint_1_5", "ArrowUI Top");
        Click(scene, "act_repair_wheat_field01", 10f);
        Shows(scene, "hint_1_6", "Arrow LeftTop");
        // Both other fields are worked before the sell step, and 20 seconds covers both jobs.
        foreach (string field in new[] { "wheat_field_2", "wheat_field_3" })
        {
            Click(scene, field);
            Click(scene, "act_work_wheat_field01");
        }
        scene.Wait(20f);
        Shows(scene, "hint_1_7", "Arrow LeftBot");
        Click(scene, "trading_post");
        Shows(scene, "hint_1_8", "ArrowUI Top");
        Click(scene, "act_open_trading_sell_panel", 0.5f);
        Shows(scene, "hint_1_9", "ArrowUI Bot");
        // A single Sell leaves the shown sum at 0 here. SellAll advances the hint, and the next
        // one follows after 3.2 seconds.
        Click(scene, "Sell_Wheat");
        Assert.Equal("0", LevelScene.Find("SoldSum").GetComponent<TMPro.TextMeshProUGUI>().text);
        Click(scene, "SellAll_Wheat", 0.1f);
        Shows(scene, "hint_1_10", "ArrowUI Top");
        scene.Wait(3.2f);
        Shows(scene, "hint_1_11", "ArrowUI Top");
        // The 16-second wait after Ok covers the sale's delivery before the build hints.
        Click(scene, "Ok", 16f);
        Shows(scene, "hint_1_14", "Arrow RightBot");
        Click(scene, "place_1");
        Shows(scene, "hint_1_15", "ArrowUI Top");
        Click(scene, "act_build_house01");
        Shows(scene, "hint_1_16", "ArrowUI LeftBot");
        // The tutorial ends by itself within 4.2 seconds of the house build hint.
        scene.Wait(4.2f);
        Stopped(scene);
    }

    [Fact]
    public void Tutorial02HiresBuildsMillSellsFlourAndUpgradesField()
    {
        var scene = LevelScene.Load(2);
        Shows(scene, "hint_2_1", "Arrow Bot");
        // The first hint gives way to the second by itself after 4.5 seconds.
        scene.Wait(4.5f);
        Shows(scene, "hint_2_2", "Arrow Bot");
        Click(scene, "town_hall");
        Shows(scene, "hint_2_3", "ArrowUI Top");
        Click(scene, "act_work_town_hall01", 0.3f);
        Shows(scene, "hint_2_4", "Arrow RightBot");
        Click(scene, "place_1");
        Shows(scene, "hint_2_5", "ArrowUI Top");
        Click(scene, "act_build_mill01", 0.5f);
        // No arrow shows while the mill is being built.
        Assert.DoesNotContain("Arrow", scene.Look());
        scene.Wait(9.5f);
        // The mill that the player built on place_1 (at (100, 200)) is the only one.
        Shows(scene, "hint_2_6", "Arrow RightBot @(145, 185)");
        // Once the mill stands, every object except place_1 is blocked.
        Assert.Contains("objects: all but place_1;", scene.Look());
        Click(scene, "place_1");
        Shows(scene, "hint_2_7", "ArrowUI Top");
        Click(scene, "act_work_mill01", 15f);
        Shows(scene, "hint_2_8", "Arrow LeftBot");
        Click(scene, "trading_post");
        Shows(scene, "hint_2_8_1", "ArrowUI Top");
        Click(scene, "act_open_trading_sell_panel", 0.5f);
        Shows(scene, "hint_2_9", "ArrowUI Bot");
        Click(scene, "SellAll_Flour", 0.1f);
        Click(scene, "SellAll_Wheat", 0.1f);
        Click(scene, "Ok", 12f);
        Shows(scene, "hint_2_10", "Arrow LeftBot");
        Click(scene, "wheat_field");
        Shows(scene, "hint_2_11", "ArrowUI Top");
        // Working the field is refused at this step, so the order count is unchanged and only the
        // upgrade moves the tutorial on.
        int orders = Orders;
        Click(scene, "act_work_wheat_field01");
        Assert.Equal(orders, Orders);
        Click(scene, "act_build_wheat_field02");
        Shows(scene, "hint_2_12", "ArrowUI Bot");
        scene.Wait(3.2f);
        Stopped(scene);
    }

    [Fact]
    public void Tutorial03ClearsBushOpensChestAndRebuildsCloverField()
    {
        var scene = LevelScene.Load(3);
        Shows(scene, "hint_3_1", "Arrow RightBot");
        Click(scene, "dry_bush");
        Shows(scene, "hint_3_2", "ArrowUI Top");
        Click(scene, "act_break_obst_dry_bush01", 15f);
        Shows(scene, "hint_3_3", "Arrow RightTop");
        Click(scene, "chest");
        Shows(scene, "hint_3_4", "ArrowUI Top");
        Click(scene, "act_break_obst_chest01", 15f);
        Shows(scene, "hint_3_5", "Arrow RightTop");
        Click(scene, "clover_field");
        Shows(scene, "hint_3_6", "ArrowUI Top");
        // Breaking the clover field opens the rebuild choice. Its cancel control is blocked, so
        // rebuilding as a wheat field is the way on, and that ends the tutorial.
        Click(scene, "act_break_building");
        Shows(scene, "hint_3_7", "ArrowUI Top");
        Click(scene, "CancelRebuildAction");
        Assert.Contains("CancelRebuildAction blocked", scene.Look());
        Click(scene, "act_build_wheat_field01");
        Stopped(scene);
    }

    [Fact]
    public void Tutorial04MeetsFullStorageUpgradesAndSells()
    {
        var scene = LevelScene.Load(4);
        Shows(scene, "hint_4_1", "Arrow LeftBot");
        Click(scene, "wheat_field");
        Shows(scene, "hint_4_2", "ArrowUI Top");
        Click(scene, "act_work_wheat_field02", 10f);
        // The storage is full: the capacity arrow and the arrow over the field that waits.
        Shows(scene, "hint_4_3", "Arrow Left @(255, 280)");
        // Clicking empty ground moves on from the full-storage hint to the town hall.
        Click(scene, "VoidHightlightChecker", 0.3f);
        Shows(scene, "hint_4_4", "Arrow RightBot");
        Click(scene, "town_hall");
        Shows(scene, "hint_4_5", "ArrowUI Top");
        // Hiring is blocked at this step. The town hall upgrade and then the trading post upgrade
        // carry the tutorial to its sell step.
        Click(scene, "act_work_town_hall01");
        Assert.Contains("act_work_town_hall01 blocked", scene.Look());
        Click(scene, "act_build_town_hall02", 12f);
        Shows(scene, "hint_4_6", "Arrow RightBot");
        Click(scene, "trading_post");
        Shows(scene, "hint_4_7", "ArrowUI Top");
        Click(scene, "act_build_trading_post02", 14f);
        Shows(scene, "hint_4_8", "Arrow RightBot");
        Click(scene, "trading_post");
        Shows(scene, "hint_4_9", "ArrowUI Top");
        Click(scene, "act_open_trading_sell_panel", 0.5f);
        Shows(scene, "hint_4_10", "ArrowUI Bot");
        Click(scene, "SellAll_Wheat", 0.1f);
        Stopped(scene);
    }

    [Fact]
    public void Tutorial05TradesAtTheMarket()
    {
        var scene = LevelScene.Load(5);
        Shows(scene, "hint_5_1", "Arrow RightBot");
        Click(scene, "market");
        Shows(scene, "hint_5_2", "ArrowUI Top");
        // Placing the market trade ends the tutorial at once, and its order stays pending.
        Click(scene, "act_work_market01", 0.1f);
        Stopped(scene);
        Assert.Equal(1, Orders);
    }

    /// <summary>
    /// A blocked object ignores clicks, a blocked control ignores its click, a blocked empty
    /// ground keeps the selection; StopTutorial lifts every block, also the rules that would lock
    /// controls made later.
    /// </summary>
    [Fact]
    public void BlockedThingsIgnoreClicksUntilTheTutorialStops()
    {
        var scene = LevelScene.Load(5);
        // At the start of level 5 the house is blocked and the market is not. A ground click then
        // keeps the market selected.
        scene.Pointer("click", "house");
        Assert.Null(Selected);
        Click(scene, "market");
        Click(scene, "VoidHightlightChecker");
        Assert.True(Selected is MarketObject);

        // Blocking the work button keeps the market order from being placed. BlockAllUI and
        // BlockAllObjects then lock everything, and the clicks below work only because
        // StopTutorial lifts those blocks.
        Block.BlockUI(GamePlayBlockItemUITypes.PanelActionWorkButton);
        Click(scene, "act_work_market01");
        Assert.Equal(0, Orders);
        Block.BlockAllUI();
        Block.BlockAllObjects();

        Tutorial.StopTutorial();
        Click(scene, "house");
        Assert.True(Selected is HouseObject);
        Click(scene, "market");
        Click(scene, "act_work_market01");
        Assert.Equal(1, Orders);
        // With no blocks, a ground click clears the selection.
        Click(scene, "VoidHightlightChecker");
        Assert.Null(Selected);
        Assert.False(Tutorial.IsRunning);

        // A block set after the stop still takes effect, so place_2 cannot be selected.
        Block.BlockObject<BuildingPlace>("name:place_2");
        scene.Pointer("click", "place_2");
        Assert.Null(Selected);
    }

    /// <summary>
    /// A harvested wheat field posts OnFieldHarvested; the tutorial's observer calls its method of
    /// that name and stops with StopObserveEvent or StopTutorial, and one left behind by an earlier
    /// scene goes away.
    /// </summary>
    [Fact]
    public void ObservedNotificationsReachTheTutorialWhileItObserves()
    {
        var scene = LevelScene.Load(1);
        var harvested = new List<Component>();
        // The test's own observer sees the same harvest post as the tutorial. Removing it in
        // finally keeps a failed assert from leaving it in the default center for the next scenes.
        Action<Notification> observer = n => harvested.Add(n.sender);
        NotificationCenter.DefaultCenter().AddObserver(observer, "OnFieldHarvested");
        try
        {
            Click(scene, "wheat_field");
            Click(scene, "act_work_wheat_field01", 0.1f);
            var field = LevelScene.Find("wheat_field").GetComponent<WheatFieldObject>();
            Assert.True(field.CurrentWater > 0);
            scene.Wait(6f);
            Assert.Equal(new Component[] { field }, harvested);
            // Tutorial01's OnFieldHarvested took the water; it observes no more.
            Assert.Equal(0, field.CurrentWater);
            // A manual post with water set to 3 leaves it at 3, so the tutorial no longer reacts.
            field.CurrentWater = 3;
            NotificationCenter.DefaultCenter().PostNotification(field, "OnFieldHarvested");
            Assert.Equal(3, field.CurrentWater);
        }
        finally
        {
            NotificationCenter.DefaultCenter().RemoveObserver(observer, "OnFieldHarvested");
        }

        // Tutorial04 observes NoResourcePlace from its harvest step on.
        scene = LevelScene.Load(4);
        Click(scene, "wheat_field");
        // Selecting the field brings level 4 to its harvest step. A NoResourcePlace post with the
        // field's transform as sender then shows the full-storage hint, and the same post after
        // StopTutorial shows nothing.
        NotificationCenter.DefaultCenter().PostNotification(LevelScene.Find("wheat_field").transform, "NoResourcePlace");
        Shows(scene, "hint_4_3", "Arrow Left");
        Tutorial.StopTutorial();
        NotificationCenter.DefaultCenter().PostNotification(LevelScene.Find("wheat_field").transform, "NoResourcePlace");
        Stopped(scene);

        // A tutorial left observing when its scene goes is not called by a later scene.
        scene = LevelScene.Load(4);
        Click(scene, "wheat_field");
        scene = LevelScene.Load(5);
        // Level 4's tutorial was observing when level 5 loaded, so a null-sender post must not
        // bring back its arrow.
        NotificationCenter.DefaultCenter().PostNotification(null, "NoResourcePlace");
        Assert.DoesNotContain("Arrow Left", scene.Look());
    }
}
