/*
 * Checks the engine rules that level play rests on by starting a level with Play and then calling
 * the overseer, game, resource manager and bonuses singletons directly instead of clicking. Each
 * fact begins with its own Play, and its later assertions depend on the state that call sets up.
 * Stock, Give, Play and Order come from the statically imported LevelJobTests, and R abbreviates
 * the resource type enum.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelJobTests;
using R = Resource.Types;

/// <summary>
/// The rules that the level jobs rest on: paths and blocked nodes, the order queue, costs and
/// bonuses, and the storage capacity.
/// </summary>
[Collection("Engine")]
public class RulesTests
{
    /// <summary>
    /// Builds a resource list with one Resource per (type, count) pair, in the given order.
    /// Duplicate types stay as separate entries, and no pairs gives an empty list.
    /// </summary>
    private static List<Resource> List(params (R type, int count)[] items) => items.Select(x => new Resource(x.type, x.count)).ToList();

    /// <summary>
    /// Scales grid coordinates by 100 world units and takes the nearest node, so NodeAt(2, 0) is
    /// the node nearest (200, 0, 0). The tests treat the level's nodes as lying on that 100-unit
    /// grid.
    /// </summary>
    private static Node NodeAt(int x, int y) => Overseer.GetNearestNode(new Vector3(x * 100f, y * 100f, 0f));

    [Fact]
    public void PathsGoAroundNodesThatAreNotFreeAndMayEndOnOne()
    {
        Play(1);
        // On level 1 the straight row is the path, and it includes both the start and the goal.
        var path = Overseer.GetPathForCharacter(NodeAt(0, 0), NodeAt(2, 0));
        Assert.Equal(new[] { NodeAt(0, 0), NodeAt(1, 0), NodeAt(2, 0) }, path);

        // Marking the middle node not free forces a detour of five nodes that avoids it. A node
        // that is not free can still be the goal, and the path to it then has only the start and
        // that node.
        NodeAt(1, 0).IsFree = false;
        path = Overseer.GetPathForCharacter(NodeAt(0, 0), NodeAt(2, 0));
        Assert.Equal(5, path.Count);
        Assert.DoesNotContain(NodeAt(1, 0), path);
        Assert.Equal(2, Overseer.GetPathForCharacter(NodeAt(0, 0), NodeAt(1, 0)).Count);

        // The node at (6, 2) starts not free. It can be reached as a goal, but (8, 2) has no path
        // until it is freed, and the path found after that runs through it.
        var bridge = NodeAt(6, 2);
        Assert.False(bridge.IsFree);
        Assert.NotNull(Overseer.GetPathForCharacter(NodeAt(0, 2), bridge));
        Assert.Null(Overseer.GetPathForCharacter(NodeAt(0, 2), NodeAt(8, 2)));
        bridge.IsFree = true;
        Assert.Contains(bridge, Overseer.GetPathForCharacter(NodeAt(0, 2), NodeAt(8, 2)));
    }

    [Fact]
    public void AnObjectWorksOneOrderAtATimeAndTheQueueKeepsItsNumbers()
    {
        var scene = Play(5);
        // The mill is ordered twice and the milk farm once. OrderObjects lists each object only
        // once, in the order each was first ordered, and only the mill holds a flag.
        Order(scene, "mill", "act_work_mill01");
        Assert.True(scene.Pointer("click", "act_work_mill01"));
        Order(scene, "milk_farm", "act_work_milk_farm01");
        Assert.Equal(new[] { "mill", "milk_farm" }, Overseer.OrderObjects.Select(x => x.Object.name));
        Assert.Equal("mill", Overseer.Flags.Single().Object.name);
        // The flag labels read 1, 3 and 2 as FindObjectsOfType returns them, so each order keeps
        // the number it was given when it was placed.
        Assert.Equal(new[] { "1", "3", "2" }, Object.FindObjectsOfType<ObjectFlag>().Select(f => f.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        Assert.True(Overseer.ObjectInOrder(Get<MillObject>("mill")));

        // After 10 seconds only the mill remains in OrderObjects and no flag is left. Fifteen more
        // seconds finish the mill's work, leaving 8 wheat and 2 flour, and the mill is no longer
        // in the order.
        scene.Wait(10f);
        Assert.Equal("mill", Overseer.OrderObjects.Single().Object.name);
        Assert.Empty(Overseer.Flags);
        scene.Wait(15f);
        Assert.Equal((8, 2), (Stock(R.Wheat), Stock(R.Flour)));
        Assert.False(Overseer.ObjectInOrder(Get<MillObject>("mill")));
    }

    [Fact]
    public void CostsTakeGoodsOnlyAndNeedACrewWithinTheMaximum()
    {
        var scene = Play(1);
        // Level 1 allows exactly 30 coins and 2 workers, since 31 coins or 3 workers fail.
        // Capacity and Cell entries do not make the check fail, even at 99 and 9.
        Assert.True(Game.RequiredResourcesExistMaxCharacters(List((R.Coin, 30), (R.Worker, 2), (R.Capacity, 99), (R.Cell, 9))));
        Assert.False(Game.RequiredResourcesExistMaxCharacters(List((R.Coin, 31))));
        Assert.False(Game.RequiredResourcesExistMaxCharacters(List((R.Worker, 3))));

        // Coins fall from 30 to 20 and wheat reaches 0. Afterwards no stored resource is one that
        // IsServiceResource reports.
        Game.TakeResources(List((R.Coin, 10), (R.Worker, 1), (R.Wheat, 5)), null);
        Assert.Equal((20, 0), (Stock(R.Coin), Stock(R.Wheat)));
        Assert.DoesNotContain(Game.GetComponent<GameResourceManager>().Resources, r => r.IsServiceResource());

        // The hire action's single cost rises by 5 with the hire, from 5 * 3 to 5 * 4. The same
        // hire lets a crew of 3 pass the check.
        var hire = Get<TownHallObject>("town_hall").ObjectActions.OfType<WorkTownHallAction>().Single();
        Assert.Equal(5 * 3, hire.NeedResources.Single().Count);
        Game.HireWorker();
        Assert.Equal(5 * 4, hire.NeedResources.Single().Count);
        Assert.True(Game.RequiredResourcesExistMaxCharacters(List((R.Worker, 3))));

        // With false, the comparer puts these three in the order wheat, bread, water, whatever
        // order they were listed in.
        var byCost = List((R.Bread, 1), (R.Water, 1), (R.Wheat, 1));
        byCost.Sort(new CostResourceComparer(false));
        Assert.Equal(new[] { R.Wheat, R.Bread, R.Water }, byCost.Select(r => r.Type));
    }

    [Fact]
    public void BonusesScaleDurationsAndCosts()
    {
        Play(1);
        // Without the speed bonus a 4-second work keeps its length; with the bonus it halves to 2.
        Assert.Equal(4f, Game.GetFinishActionDurationWork(4f));
        Game.SpeedBonusActive = true;
        Assert.Equal(2f, Game.GetFinishActionDurationWork(4f));

        // The house upgrade costs 50 coins at first and 80 once Upgrade is 2. A buildingCostBonus
        // of 99.5 brings both needed counts down to 1, not 0.
        var upgrade = Get<HouseObject>("house").UpgradeBuildingAction;
        Assert.Equal(50, upgrade.NeedResources.First(r => r.Type == R.Coin).Count);
        upgrade.BuildingObject.Upgrade = 2;
        Assert.Equal(80, upgrade.NeedResources.First(r => r.Type == R.Coin).Count);
        LevelScene.Set(GlobalSingletonBehaviour<GameBonusesManager>.I, "buildingCostBonus", 99.5f);
        Assert.Equal(new[] { 1, 1 }, upgrade.NeedResources.Select(r => r.Count));
    }

    [Fact]
    public void StorageHoldsTheTownHallAndBarnCapacityAndOverdrawPassesIt()
    {
        Play(1);
        var resources = Game.GetComponent<GameResourceManager>();
        // Capacity is 35 on level 1. Coins do not count toward it, so 35 wheat plus 500 coins
        // fits, but 36 wheat does not.
        Assert.Equal(20 + 15, resources.Capacity);
        Assert.True(resources.CanAddResources(List((R.Wheat, 35), (R.Coin, 500))));
        Assert.False(resources.CanAddResources(List((R.Wheat, 36))));

        // With false, AddResources trims the given list in place to what fits. Thirty wheat plus 5
        // flour fill the 35, so flour drops from 10 to 5, while the 7 coins pass and bring the
        // coin stock to 37. A full store still accepts a coin.
        var added = List((R.Wheat, 30), (R.Flour, 10), (R.Coin, 7));
        Game.AddResources(added, false, null);
        Assert.Equal(new[] { 30, 5, 7 }, added.Select(r => r.Count));
        Assert.Equal((35, 37), (resources.StoredCount, Stock(R.Coin)));
        Assert.True(resources.CanAddResources(List((R.Coin, 1))));

        // Give goes past the capacity, bringing the stored count to 39, and Capacity itself is
        // never held as a stock amount.
        Give(R.Wheat, 4);
        Assert.Equal(39, resources.StoredCount);
        Assert.Equal(0, Stock(R.Capacity));
    }
}
