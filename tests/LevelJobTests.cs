/*
 * Plays the shipped levels through LevelScene by clicking objects and their action buttons,
 * waiting simulated seconds and then reading resource stock, the engine singletons and the scene's
 * text from Look. The internal helpers are shared, and AwardTests also starts levels with Play.
 * Order asserts that both clicks landed, and AllHome checks that no worker, flag or queued order
 * remains once a job is over. Coin totals and wait lengths follow each level's data, and the
 * comments trace the arithmetic where a test spells it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using R = Resource.Types;

/// <summary>
/// The level jobs, played through the start's scene (LevelScene) with clicks and waits.
/// </summary>
[Collection("Engine")]
public class LevelJobTests
{
    /// <summary>
    /// Looked up on each access, so they follow whichever scene was loaded last.
    /// </summary>
    internal static GameManager Game => LocalSingletonBehaviour<GameManager>.I;
    internal static OverseerController Overseer => LocalSingletonBehaviour<OverseerController>.I;

    internal static int Stock(R type)
    {
        var resources = LocalSingletonBehaviour<GameResourceManager>.I;
        return resources.GetCountResource(type, resources.Resources);
    }

    /// <summary>
    /// The level in free play: its tutorial, which blocks what it does not teach, is stopped.
    /// </summary>
    internal static LevelScene Play(int level)
    {
        // Waits one frame before looking for a tutorial; the null-conditional call lets levels
        // without one through.
        var scene = LevelScene.Load(level);
        scene.Wait(LevelScene.FRAME);
        UnityEngine.Object.FindObjectOfType<BaseTutorial>()?.StopTutorial();
        return scene;
    }

    internal static T Get<T>(string name) where T : Component => LevelScene.Find(name).GetComponent<T>();

    internal static void Order(LevelScene scene, string obj, string action)
    {
        // The object or action name is the failure message, so a missed click shows which one.
        Assert.True(scene.Pointer("click", obj), obj);
        Assert.True(scene.Pointer("click", action), action);
    }

    /// <summary>
    /// The line of the look that starts with the prefix, e.g. "-- Action panel" or "  house (".
    /// </summary>
    internal static string Line(LevelScene scene, string prefix) =>
        scene.Look().Split('\n').First(l => l.StartsWith(prefix)).Trim();

    internal static void Give(R type, int count) =>
        Game.AddResources(new List<Resource> { new Resource(type, count) }, true, null);

    /// <summary>
    /// A finished job leaves no BaseWorker objects, and the overseer has neither flags nor queued
    /// orders.
    /// </summary>
    private static void AllHome(LevelScene scene)
    {
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BaseWorker>());
        Assert.Empty(Overseer.Flags.Concat(Overseer.OrderObjects));
    }

    /// <summary>
    /// For each level the coin label must show the start coins, the town hall must count start plus
    /// additional workers as all free, the clock must pass 0.9 after a 1-second wait, and each of
    /// more than 20 selectable objects must have a visible action.
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void LevelStartsWithItsDataOnScreen(int level)
    {
        var scene = LevelScene.Load(level);
        var data = ConfigManager.Instance.GetLevelData(level);
        int workers = data.StartWorkers + data.AdditionalWorkers;
        float time = 0f;
        Game.OnTimeChanged += t => time = t;
        scene.Wait(1f);

        Assert.True(Game.GameInited);
        Assert.True(time > 0.9f);
        Assert.Contains($"Coins @(0, 0) text=\"{data.StartResources.First(r => r.Type == R.Coin).Count}\"", scene.Look());
        Assert.Contains($"(town hall free/max {workers}/{workers})", scene.Look());
        var objects = UnityEngine.Object.FindObjectsOfType<BaseInObject>().OfType<ISelectableObject>().ToList();
        Assert.True(objects.Count > 20);
        Assert.All(objects, o => Assert.Contains(o.ObjectActions, a => a.Visible()));
        Assert.Contains("upgrade=-1", Line(scene, "  bakery (").ToLower());
    }

    [Fact]
    public void SelectingShowsVisibleActionsAndEmptyGroundDeselects()
    {
        var scene = Play(1);
        var selected = new List<ISelectableObject>();
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += selected.Add;
        foreach (var name in new[] { "wheat_field", "town_hall", "place_1", "mill", "stone" })
        {
            Assert.True(scene.Pointer("click", name));
            // The actions listed after "actions: " must each appear in the panel followed by a
            // space, so one key cannot match a longer key that begins with it.
            var actions = Line(scene, $"  {name} (").Split("actions: ")[1].Split(", ");
            var panel = Line(scene, "-- Action panel:");
            Assert.All(actions, a => Assert.Contains(a + " ", panel));
            Assert.Contains("highlight=green", Line(scene, $"  {name} ("));
            Assert.Same(LevelScene.Find(name).GetComponent<BaseInObject>(), selected.Last());
        }
        Assert.True(scene.Pointer("click", "town_hall"));
        Assert.Contains("act_build_town_hall02 disabled", Line(scene, "-- Action panel:"));
        // Clicking VoidHightlightChecker stands for empty ground: the selection event gets null,
        // the panel empties and the highlight goes.
        Assert.True(scene.Pointer("click", "VoidHightlightChecker"));
        Assert.Null(selected.Last());
        Assert.Equal("-- Action panel:", Line(scene, "-- Action panel:"));
        Assert.DoesNotContain("highlight=", Line(scene, "  town_hall ("));
    }

    /// <summary>
    /// The waits add up: at 0.5 s the worker walks and one of two workers is busy, at 4 s it works,
    /// at 8 s it carries 2 wheat not yet in stock, and by 13 s they are stocked and the field shows
    /// Growed=False.
    /// </summary>
    [Fact]
    public void HarvestSendsAWorkerWhoWalksWorksAndCarriesTheWheatHome()
    {
        var scene = Play(1);
        Order(scene, "wheat_field", "act_work_wheat_field01");
        scene.Wait(0.5f);
        Assert.Contains("Worker(Clone) InWay", scene.Look());
        Assert.Contains("free/max 1/2", scene.Look());
        scene.Wait(3.5f);
        Assert.Contains("Worker(Clone) Working", scene.Look());
        scene.Wait(4f);
        Assert.Contains("carrying Wheat - 2", scene.Look());
        Assert.Equal(0, Stock(R.Wheat));
        scene.Wait(5f);
        Assert.Equal(2, Stock(R.Wheat));
        Assert.Contains("Growed=False", Line(scene, "  wheat_field ("));
        AllHome(scene);
    }

    /// <summary>
    /// Level 1 starts with 30 coins and the house order on place_1 takes them all; after 12 s
    /// place_1 is a HouseObject at upgrade 1, still selected, with its building place hidden and
    /// the next upgrade offered.
    /// </summary>
    [Fact]
    public void BuildingOnAPlacePutsTheBuildingOnTheSlot()
    {
        var scene = Play(1);
        Order(scene, "place_1", "act_build_house01");
        Assert.Equal(0, Stock(R.Coin));
        scene.Wait(12f);
        var house = Get<HouseObject>("place_1");
        Assert.Equal(1, house.Upgrade);
        Assert.Same(house, LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject);
        Assert.False(house.BuildingObjectController.BuildingPlace.gameObject.activeSelf);
        Assert.Contains("act_build_house02", Line(scene, "  place_1 (HouseObject)"));
        AllHome(scene);
    }

    /// <summary>
    /// Level 5 starts with 200 coins, and the four orders are paid when given: 50 + 20 + 60 + 60
    /// leaves 10. After 20 s each new level stands under its slot's name with no "(Clone)" left,
    /// the game's lists hold only the new trading post and barn, and capacity is 55.
    /// </summary>
    [Fact]
    public void UpgradeAndRepairPutTheNextLevelInPlaceUnderTheSlotName()
    {
        var scene = Play(5);
        Order(scene, "house", "act_build_house02");
        Order(scene, "bakery", "act_repair_bakery01");
        Order(scene, "trading_post", "act_build_trading_post02");
        Order(scene, "barn", "act_build_barn02");
        Assert.Equal(200 - 50 - 20 - 60 - 60, Stock(R.Coin));
        scene.Wait(20f);
        Assert.Equal(2, Get<HouseObject>("house").Upgrade);
        Assert.Equal(1, Get<BakeryObject>("bakery").Upgrade);
        Assert.Same(Get<BarnObject>("barn"), LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject);
        Assert.Contains("act_work_bakery01", Line(scene, "  bakery ("));
        Assert.Equal(new[] { Get<TradingPostObject>("trading_post") }, Game.TradingPostObjects);
        Assert.Equal(new[] { Get<BarnObject>("barn") }, Game.BarnObjects);
        Assert.Equal(30 + 25, LocalSingletonBehaviour<GameResourceManager>.I.Capacity);
        Assert.DoesNotContain("(Clone) (", scene.Look());
        AllHome(scene);
    }

    [Fact]
    public void TheOnlyBarnOffersNoBreakRightAfterItsUpgrade()
    {
        var scene = Play(5);
        Order(scene, "barn", "act_build_barn02");
        scene.Wait(15f);
        Assert.Equal(2, Get<BarnObject>("barn").Upgrade);
        Assert.DoesNotContain("act_break_building", Line(scene, "-- Action panel:"));
    }

    [Theory]
    [InlineData("bakery", R.Flour, R.Bread)]
    [InlineData("mill", R.Wheat, R.Flour)]
    [InlineData("cheese_factory", R.Milk, R.Cheese)]
    [InlineData("cutting_factory", R.GemRough, R.Gem)]
    [InlineData("gem_mine", R.Coin, R.GemRough)]
    [InlineData("jewelry_workshop", R.Gem, R.Jewelry)]
    [InlineData("milk_farm", R.Clover, R.Milk)]
    [InlineData("sheep_farm", R.Clover, R.Wool)]
    [InlineData("spinning_mill", R.Wool, R.Yarn)]
    [InlineData("weaving_factory", R.Yarn, R.Cloth)]
    public void ProductionRunTurnsInputsIntoGoodsCarriedHome(string building, R input, R output)
    {
        var scene = Play(5);
        // The three gem buildings lie behind the bridge on level 5, and the bakery must be
        // repaired before it offers work, so those runs clear the way first.
        if (building == "gem_mine" || building == "cutting_factory" || building == "jewelry_workshop")
        {
            Order(scene, "bridge", "act_break_obst_bridge01");
            scene.Wait(20f);
        }
        if (building == "bakery")
        {
            Order(scene, "bakery", "act_repair_bakery01");
            scene.Wait(15f);
        }
        Give(input, 1);
        int inputs = Stock(input), outputs = Stock(output);
        string key = $"act_work_{building}01";
        Order(scene, building, key);
        // The input leaves stock when the order is given, by the count the action's config needs;
        // one output must be home within 25 s.
        Assert.Equal(inputs - ConfigManager.Instance.GetPlayerAction(key).NeedResources.First(r => r.Type == input).Count, Stock(input));
        scene.Wait(25f);
        Assert.Equal(outputs + 1, Stock(output));
        AllHome(scene);
    }

    [Theory]
    [InlineData("stone")]
    [InlineData("dry_tree")]
    [InlineData("dry_bush")]
    [InlineData("chest")]
    [InlineData("bridge")]
    public void ClearingAnObstacleFreesItsNodeAndBringsItsYieldHome(string name)
    {
        var scene = Play(5);
        var data = ConfigManager.Instance.GetLevelData(5).GetObstacle(name);
        var obstacle = Get<ObstacleObject>(name);
        var node = obstacle.Node;
        Assert.False(node.IsFree);
        // Clearing needs exactly one resource, which Single enforces and the coin check treats as
        // coins; each yielded type must end at its stock plus the yield, coins also less the cost:
        // 100 coins, cost 20 and a yield of 30 coins give 110.
        int coins = Stock(R.Coin) - data.NeedResources.Single().Count;
        var expected = data.GiveResources.ToDictionary(r => r.Type, r => Stock(r.Type) + r.Count + (r.Type == R.Coin ? -data.NeedResources.Single().Count : 0));
        Order(scene, name, $"act_break_obst_{name}01");
        Assert.Equal(coins, Stock(R.Coin));
        scene.Wait(25f);
        Assert.True(node.IsFree);
        Assert.All(expected, e => Assert.Equal(e.Value, Stock(e.Key)));
        // Only the bridge remains: it shows the repaired sprite, can no longer be selected and
        // opens the gem mine's path.
        Assert.Equal(name == "bridge", LevelScene.Find(name) != null);
        if (name == "bridge")
        {
            Assert.Contains("sprite=repairedBridgeSprite", Line(scene, "  bridge ("));
            Assert.False(obstacle.CanSelect);
            Assert.Contains("PathBlocked=False", Line(scene, "  gem_mine ("));
        }
        AllHome(scene);
    }

    /// <summary>
    /// The second click on the bridge action charges another 60 (120 in all). Once the first order
    /// clears the bridge the second has nothing left and is refunded, so after 40 s coins are down
    /// by only 60 and scores up by 620.
    /// </summary>
    [Fact]
    public void AnOrderWhoseObstacleIsClearedBeforeItsTurnIsDroppedAndPaidBack()
    {
        var scene = Play(5);
        int coins = Stock(R.Coin), scores = Game.Scores;
        Order(scene, "bridge", "act_break_obst_bridge01");
        Assert.True(scene.Pointer("click", "act_break_obst_bridge01"));
        Assert.Equal(coins - 120, Stock(R.Coin));
        scene.Wait(40f);
        Assert.Equal((coins - 60, scores + 620), (Stock(R.Coin), Game.Scores));
        AllHome(scene);
    }

    /// <summary>
    /// Level 1 starts with 30 coins and two workers; hiring costs 15 (written 5 * 3), leaves 3 of 3
    /// free and disables further hiring.
    /// </summary>
    [Fact]
    public void HiringTakesItsGrowingCostAndRaisesTheMaximum()
    {
        var scene = Play(1);
        Order(scene, "town_hall", "act_work_town_hall01");
        Assert.Equal(30 - 5 * 3, Stock(R.Coin));
        Assert.Contains("free/max 3/3", scene.Look());
        Assert.Contains("act_work_town_hall01 disabled", Line(scene, "-- Action panel:"));
    }

    /// <summary>
    /// Collecting the house coin takes level 1 from 30 to 35 coins and uses up one of the house's
    /// coin uses.
    /// </summary>
    [Fact]
    public void AWorkerCollectsTheHouseCoin()
    {
        var scene = Play(1);
        var house = Get<HouseObject>("house");
        int uses = house.CurrentCoinUse;
        Order(scene, "house", "act_work_house01");
        scene.Wait(8f);
        Assert.Equal(35, Stock(R.Coin));
        Assert.Equal(uses - 1, house.CurrentCoinUse);
        Assert.False(house.CoinReady);
        AllHome(scene);
    }

    [Fact]
    public void ADryFieldOffersWaterThatAWorkerBrings()
    {
        var scene = Play(1);
        var field = Get<WheatFieldObject>("wheat_field");
        field.CurrentWater = 0;
        Order(scene, "wheat_field", "act_work_wheat_field01");
        scene.Wait(12f);
        Assert.Contains("act_repair_wheat_field01 enabled", Line(scene, "-- Action panel:"));
        Assert.DoesNotContain("act_work_wheat_field01", Line(scene, "-- Action panel:"));
        Assert.True(scene.Pointer("click", "act_repair_wheat_field01"));
        Assert.Equal(25, Stock(R.Coin));
        scene.Wait(10f);
        Assert.InRange(field.CurrentWater, 2, 4);
        Assert.NotNull(field.IdleProgress);
        Assert.Contains("fillWaterEffect(Clone) x1", scene.Look());
        AllHome(scene);
    }

    [Fact]
    public void OrdersPastTheFreeWorkersWaitWithTheirFlagNumber()
    {
        var scene = Play(1);
        Order(scene, "wheat_field", "act_work_wheat_field01");
        Order(scene, "clover_field", "act_work_clover_field01");
        Order(scene, "house", "act_work_house01");
        Assert.Equal(2, Overseer.OrderObjects.Count);
        Assert.Equal("house", Overseer.Flags.Single().Object.name);
        Assert.Contains("queueNumberText @(100, 60) text=\"3\"", scene.Look());
        scene.Wait(25f);
        Assert.Equal((2, 2, 35), (Stock(R.Wheat), Stock(R.Clover), Stock(R.Coin)));
        AllHome(scene);
    }

    [Fact]
    public void AnUnaffordableActionIsRefused()
    {
        var scene = Play(1);
        Order(scene, "house", "act_build_house02");
        Assert.Contains("act_build_house02 disabled", Line(scene, "-- Action panel:"));
        scene.Wait(10f);
        Assert.Equal(30, Stock(R.Coin));
        Assert.Equal(1, Get<HouseObject>("house").Upgrade);
        AllHome(scene);
    }

    [Fact]
    public void AnObjectBehindTheRiverShowsRedAndNoPathUntilTheBridgeIsRepaired()
    {
        var scene = Play(2);
        Order(scene, "gem_mine", "act_work_gem_mine01");
        var look = scene.Look();
        var east = new[] { "gem_mine", "cutting_factory", "jewelry_workshop" };
        Assert.All(east, name => Assert.Contains("PathBlocked=True", look.Split('\n').First(l => l.StartsWith($"  {name} ("))));
        Assert.Contains("highlight=red", look);
        Assert.Contains("-- Effects: noPathMarker(Clone) x5", look);
        Assert.Contains("Sounds: no_path", look);
        Assert.Equal(70, Stock(R.Coin));
        AllHome(scene);

        Order(scene, "bridge", "act_break_obst_bridge01");
        Assert.True(scene.Pointer("click", "gem_mine"));
        scene.Wait(20f);
        Assert.Contains("highlight=green", Line(scene, "  gem_mine ("));
        Assert.All(east, name => Assert.Contains("PathBlocked=False", Line(scene, $"  {name} (")));
        Assert.True(scene.Pointer("click", "act_work_gem_mine01"));
        scene.Wait(25f);
        Assert.Equal((70 - 45 - 4, 1), (Stock(R.Coin), Stock(R.GemRough)));
    }

    /// <summary>
    /// Level 4 storage is nearly full, so the level-2 wheat work stalls with wheat at 29, plays the
    /// capacity sound and posts NoResourcePlace from the field. The barn upgrade raises capacity to
    /// 45 and lets the stalled wheat in, giving 32.
    /// </summary>
    [Fact]
    public void FullStorageStallsTheWorkUntilRoomIsMade()
    {
        var scene = Play(4);
        var posted = new List<Notification>();
        Action<Notification> observer = posted.Add;
        NotificationCenter.DefaultCenter().AddObserver(observer, "NoResourcePlace");
        try
        {
            Order(scene, "wheat_field", "act_work_wheat_field02");
            scene.Wait(10f);
            var look = scene.Look();
            Assert.Contains("StuckWithFullStorage=True", look);
            Assert.Contains("Sounds: work_wheat_field, no_enough_capacity", look);
            Assert.Equal("wheat_field", posted.Single().sender.name);
            Assert.Equal(29, Stock(R.Wheat));

            Order(scene, "barn", "act_build_barn02");
            scene.Wait(20f);
            Assert.Equal((32, 45), (Stock(R.Wheat), LocalSingletonBehaviour<GameResourceManager>.I.Capacity));
            AllHome(scene);
        }
        finally
        {
            // Removed in finally, so a failed assert does not leave the observer registered with
            // the default center.
            NotificationCenter.DefaultCenter().RemoveObserver(observer, "NoResourcePlace");
        }
    }

    /// <summary>
    /// Cancelling the stalled clover job delivers nothing; afterwards the field accepts a new
    /// order, and exactly one is queued.
    /// </summary>
    [Fact]
    public void CancellingAStalledJobSendsItsWorkerHomeEmpty()
    {
        var scene = Play(4);
        Order(scene, "clover_field", "act_work_clover_field01");
        scene.Wait(10f);
        Assert.True(scene.Pointer("click", "CancelFullStorageAction"));
        Assert.Contains("StuckWithFullStorage=False", Line(scene, "  clover_field ("));
        scene.Wait(5f);
        Assert.Equal(0, Stock(R.Clover));
        AllHome(scene);
        Assert.True(scene.Pointer("click", "act_work_clover_field01"));
        Assert.Single(Overseer.OrderObjects);
    }

    /// <summary>
    /// The town hall's pin goes soon after its upgrade is ordered; once built, the line shows 2/2
    /// and (60 + 1) * 10 + 2 * 50 = 710 scores. Level 1 then starts a fresh task line, where one
    /// harvest of 2 wheat scores 10.
    /// </summary>
    [Fact]
    public void TasksAdvancePinsGoOffAndActionsScore()
    {
        var scene = Play(4);
        Assert.Equal("-- Tasks: act_produce_bread 0/5, town_hall level 1/2, trading_post level 1/2; scores 0", Line(scene, "-- Tasks:"));
        Assert.Contains("TaskPin town_hall", scene.Look());
        Order(scene, "town_hall", "act_build_town_hall02");
        scene.Wait(0.5f);
        Assert.DoesNotContain("TaskPin town_hall", scene.Look());
        scene.Wait(10f);
        Assert.Equal($"-- Tasks: act_produce_bread 0/5, town_hall level 2/2, trading_post level 1/2; scores {(60 + 1) * 10 + 2 * 50}", Line(scene, "-- Tasks:"));

        scene = Play(1);
        Order(scene, "wheat_field", "act_work_wheat_field01");
        scene.Wait(15f);
        Assert.StartsWith("-- Tasks: act_produce_wheat 2/10, house level 1/2; scores 10", Line(scene, "-- Tasks:"));
    }

    /// <summary>
    /// The seconds from ordering the mill's work until its flour is home.
    /// </summary>
    private static float MillRun(Action bonus)
    {
        var scene = Play(5);
        bonus();
        Order(scene, "mill", "act_work_mill01");
        float start = Time.time;
        while (Stock(R.Flour) == 0)
        {
            scene.Wait(LevelScene.FRAME);
        }
        return Time.time - start;
    }

    /// <summary>
    /// A plain mill run takes about 14 s; a production bonus of 100 saves about 2 s, the worker
    /// speed cheat about 6.6 s, and a saved Hammer count of 9 + 12 + 15 + 18 + 21 = 75, the top
    /// slot prize tier, about 0.8 s.
    /// </summary>
    [Fact]
    public void HammerPrizeProductionBonusAndCheatSpeedTheWorkAndTheCostBonusCutsUpgrades()
    {
        float plain = MillRun(() => { });
        Assert.InRange(plain, 13.5f, 14.5f);
        Assert.InRange(plain - MillRun(() => LevelScene.Set(GlobalSingletonBehaviour<GameBonusesManager>.I, "productionSpeedBonus", 100f)), 1.8f, 2.2f);
        Assert.InRange(plain - MillRun(() => GlobalSingletonBehaviour<CheatManager>.I.WorkerSpeedIsOn = true), 6.4f, 6.9f);

        // The hammer count is merged into any existing save file so other saved fields stay, and
        // the file is put back, or deleted if there was none, even when the assert fails.
        string file = System.IO.Path.Combine(UserData.SaveFolder, "user_data.json");
        string saved = System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : null;
        var data = saved == null ? new Newtonsoft.Json.Linq.JObject() : Newtonsoft.Json.Linq.JObject.Parse(saved);
        data["SlotPrizes"] = new Newtonsoft.Json.Linq.JObject { ["Hammer"] = 9 + 12 + 15 + 18 + 21 };
        System.IO.Directory.CreateDirectory(UserData.SaveFolder);
        System.IO.File.WriteAllText(file, data.ToString());
        try
        {
            Assert.InRange(plain - MillRun(() => { }), 0.6f, 1.0f);
        }
        finally
        {
            if (saved == null)
            {
                System.IO.File.Delete(file);
            }
            else
            {
                System.IO.File.WriteAllText(file, saved);
            }
        }

        // A building cost bonus of 50 halves the level-5 house upgrade from 50 to 25 coins,
        // leaving 175.
        var scene = Play(5);
        LevelScene.Set(GlobalSingletonBehaviour<GameBonusesManager>.I, "buildingCostBonus", 50f);
        Order(scene, "house", "act_build_house02");
        Assert.Equal(200 - 25, Stock(R.Coin));
    }
}
