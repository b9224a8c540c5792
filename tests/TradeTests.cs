/*
 * Drives the trading post, market, bank and barns of early levels by clicking named scene objects
 * through LevelScene, waiting out game time, and then reading HUD texts and stock counts. Expected
 * values come from ConfigManager action data and prices where possible, so they follow changes to
 * that data. A few literals are fixed to the levels' starting state, such as the 70 coins of level
 * 2, its 4 wheat, and the level 4 and 5 stocks. Each fact starts its level fresh through
 * LevelJobTests.Play.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The trading post's sell panel, the market, the bank and the barns, run through the
/// start's scene as a player runs them.
/// </summary>
[Collection("Engine")]
public class TradeTests
{
    private static string Text(string name)
    {
        return LevelScene.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    private static string SlotText(int index)
    {
        // Slots are named Slot_0, Slot_1 and so on. Each label is the first TextMeshProUGUI under
        // its slot and reads as type and count, such as "Wheat 4", or empty for an unused slot.
        return LevelScene.Find($"Slot_{index}").GetComponentInChildren<TextMeshProUGUI>().text;
    }

    private static int Stock(Resource.Types type) => LevelJobTests.Stock(type);

    /// <summary>
    /// Reads one resource count from a configured action, from its given resources when give is
    /// true and from its needed ones otherwise.
    /// </summary>
    private static int Config(string actionKey, Resource.Types type, bool give)
    {
        PlayerAction action = ConfigManager.Instance.GetPlayerAction(actionKey);
        return LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(type, give ? action.GiveResources : action.NeedResources);
    }

    /// <summary>
    /// Starts the level, then selects the trading post before clicking the control that opens its
    /// sell panel.
    /// </summary>
    private static LevelScene OpenSellPanel(int level)
    {
        var scene = LevelJobTests.Play(level);
        scene.Pointer("click", "trading_post");
        scene.Pointer("click", "act_open_trading_sell_panel");
        return scene;
    }

    [Fact]
    public void SellingWheatLowersTheStockAndAWorkerBringsHomeTheShownSum()
    {
        var scene = OpenSellPanel(2);
        // The observer counts OnItemSell notices from the two sell clicks only, and it is removed
        // before the panel is confirmed.
        var notices = new List<string>();
        System.Action<Notification> observer = n => notices.Add(n.name);
        NotificationCenter.DefaultCenter().AddObserver(observer, "OnItemSell");

        // One Sell click and one SellAll click give two notices and move all 4 wheat into the
        // first slot. The shown sum is 4 times the configured wheat price.
        scene.Pointer("click", "Sell_Wheat");
        scene.Pointer("click", "SellAll_Wheat");
        NotificationCenter.DefaultCenter().RemoveObserver(observer, "OnItemSell");
        int sum = int.Parse(Text("SoldSum"));
        Assert.Equal(2, notices.Count);
        Assert.Equal("Wheat 4", SlotText(0));
        Assert.Equal(4 * ConfigManager.Instance.GetResourcePrice(Resource.Types.Wheat), sum);

        // Ok closes the panel and takes the wheat from stock at once, but the coins stay at 70
        // until a worker brings the sum home. After 15 seconds the coins include the sum and no
        // worker is left in the scene.
        scene.Pointer("click", "Ok");
        Assert.Null(LevelScene.Find("PanelSell"));
        Assert.Equal(0, Stock(Resource.Types.Wheat));
        Assert.Equal("70", Text("Coins"));

        scene.Wait(15f);
        Assert.Equal((70 + sum).ToString(), Text("Coins"));
        Assert.Empty(Object.FindObjectsOfType<BaseWorker>());
    }

    [Fact]
    public void ClosingThePanelSellsNothing()
    {
        var scene = OpenSellPanel(2);
        // Closing with Close puts the slotted wheat back on the HUD and places no order, even
        // after waiting.
        scene.Pointer("click", "SellAll_Wheat");

        scene.Pointer("click", "Close");
        scene.Wait(15f);

        Assert.Null(LevelScene.Find("PanelSell"));
        Assert.Equal("Wheat 4", Text("Resources"));
        Assert.Equal("70", Text("Coins"));
        Assert.Empty(LocalSingletonBehaviour<OverseerController>.I.Flags);
    }

    /// <summary>
    /// Level 4 holds 29 wheat and 5 flour for a post of 10 units; level 5 holds three raw kinds
    /// for its 2 cells.
    /// </summary>
    [Fact]
    public void ThePanelRefusesAMovePastTheCapacityOrTheCells()
    {
        // On level 4, SellAll stops wheat at the post's 10 units, so the flour click finds no room
        // and slot 1 stays empty.
        var scene = OpenSellPanel(4);
        scene.Pointer("click", "SellAll_Wheat");
        scene.Pointer("click", "Sell_Flour");
        Assert.Equal("Wheat 10", SlotText(0));
        Assert.Equal("", SlotText(1));
        Assert.Equal("10/10", Text("Load"));

        // Level 5 has two cells, so a third kind gets no slot and its button still shows all 4
        // milk.
        scene = OpenSellPanel(5);
        scene.Pointer("click", "Sell_Wheat");
        scene.Pointer("click", "Sell_Clover");
        scene.Pointer("click", "Sell_Milk");
        Assert.Null(LevelScene.Find("Slot_2"));
        Assert.Equal(new[] { "Wheat 1", "Clover 1" }, new[] { SlotText(0), SlotText(1) });
        Assert.Equal("Milk 4", LevelScene.Find("Sell_Milk").GetComponentInChildren<TextMeshProUGUI>().text);

        // Clicking a filled slot returns its goods to stock and frees a cell. The remaining slot
        // moves down, and milk takes the cell after it.
        scene.Pointer("click", "Slot_0");
        scene.Pointer("click", "Sell_Milk");
        Assert.Equal(new[] { "Clover 1", "Milk 1" }, new[] { SlotText(0), SlotText(1) });
        Assert.Equal(10, Stock(Resource.Types.Wheat));
    }

    [Fact]
    public void AnUpgradedTradingPostSellsInTheCellsAndCapacityOfItsNewLevel()
    {
        // After the 20-second upgrade, the reopened panel has a last slot at the new cell count
        // minus one. Its load shows 0 against the new capacity, and both values are read from
        // act_build_trading_post02's given resources.
        var scene = LevelJobTests.Play(4);
        scene.Pointer("click", "trading_post");
        scene.Pointer("click", "act_build_trading_post02");
        scene.Wait(20f);

        scene.Pointer("click", "trading_post");
        scene.Pointer("click", "act_open_trading_sell_panel");

        Assert.NotNull(LevelScene.Find($"Slot_{Config("act_build_trading_post02", Resource.Types.Cell, true) - 1}"));
        Assert.Equal($"0/{Config("act_build_trading_post02", Resource.Types.Capacity, true)}", Text("Load"));
    }

    [Fact]
    public void TheMarketTradesAsItsDataSays()
    {
        var scene = LevelJobTests.Play(2);
        // Level 2's market has exactly one trade, with one need and one give. The need leaves
        // stock when the order is placed. After the work, the give's stock equals its count, so
        // level 2 starts with none of that type.
        PlayerAction trade = ConfigManager.Instance.GetLevelData(2).GetMarketTrades("market").Single();
        Resource need = trade.NeedResources.Single();
        Resource give = trade.GiveResources.Single();
        int needBefore = Stock(need.Type);

        scene.Pointer("click", "market");
        scene.Pointer("click", "act_work_market01");
        Assert.Equal(needBefore - need.Count, Stock(need.Type));
        scene.Wait(15f);

        Assert.Equal(give.Count, Stock(give.Type));
        Assert.Contains($"{give.Type} {give.Count}", Text("Resources"));
    }

    [Fact]
    public void BuildingOrUpgradingABarnRaisesTheCapacityThatTheHudShows()
    {
        // Capacities are read from config first. An upgraded barn replaces its barn01 share in the
        // HUD total instead of adding to it. On level 4 a barn built on place_1 adds one more
        // barn01 share to a total that already holds one.
        int townHall = Config("act_build_town_hall01", Resource.Types.Capacity, true);
        int barn1 = Config("act_build_barn01", Resource.Types.Capacity, true);
        int barn2 = Config("act_build_barn02", Resource.Types.Capacity, true);

        var scene = LevelJobTests.Play(2);
        Assert.EndsWith($"/{townHall + barn1}", Text("Capacity"));
        scene.Pointer("click", "barn");
        scene.Pointer("click", "act_build_barn02");
        scene.Wait(15f);
        Assert.EndsWith($"/{townHall + barn2}", Text("Capacity"));

        scene = LevelJobTests.Play(4);
        scene.Pointer("click", "place_1");
        scene.Pointer("click", "act_build_barn01");
        scene.Wait(15f);
        Assert.EndsWith($"/{townHall + barn1 + barn1}", Text("Capacity"));
    }

    [Fact]
    public void TheBanksWorkGivesWhatItsDataSays()
    {
        // The bank's coin need is taken from the 70 starting coins when the order is placed, and
        // its configured coin give arrives within 20 seconds.
        var scene = LevelJobTests.Play(2);
        scene.Pointer("click", "bank");
        scene.Pointer("click", "act_work_bank01");
        Assert.Equal((70 - Config("act_work_bank01", Resource.Types.Coin, false)).ToString(), Text("Coins"));

        scene.Wait(20f);

        Assert.Equal((70 - Config("act_work_bank01", Resource.Types.Coin, false) + Config("act_work_bank01", Resource.Types.Coin, true)).ToString(), Text("Coins"));
    }
}
