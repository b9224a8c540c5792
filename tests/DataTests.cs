/*
 * Covers plain data helpers: CSV splitting, splash list loading, the slot prize multiplier read
 * from the save file, the award target table and the list move extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
    public DataTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void SplitCsvGridReadsQuotedFieldsIntoAGridOneLarger()
    {
        // Three lines with at most three fields give a 4 by 4 grid indexed [column, row], one
        // larger each way; doubled quotes inside quotes become one quote, an empty field is "" and
        // cells past the data stay null.
        var grid = CsvParser.SplitCsvGrid("a,\"b,c\",\"say \"\"hi\"\"\"\nd,,e\nf");

        Assert.Equal(4, grid.GetLength(0));
        Assert.Equal(4, grid.GetLength(1));
        Assert.Equal(new[] { "a", "b,c", "say \"hi\"" }, new[] { grid[0, 0], grid[1, 0], grid[2, 0] });
        Assert.Equal(new[] { "d", "", "e" }, new[] { grid[0, 1], grid[1, 1], grid[2, 1] });
        Assert.Equal("f", grid[0, 2]);
        Assert.Null(grid[1, 2]);
        Assert.Null(grid[3, 0]);
        Assert.Null(grid[0, 3]);
    }

    [Fact]
    public void SplashesListInitReplacesTheListInArrayOrder()
    {
        var list = new SplashesList();
        // The second Init must replace the first list, not append to it.
        list.Init("{\"splashes\":[{\"pic\":\"old\",\"time\":1,\"clickable\":1}]}");

        list.Init("{\"splashes\":[{\"pic\":\"a.png\",\"time\":3,\"clickable\":1},{\"pic\":\"b.png\",\"time\":5,\"clickable\":0}]}");

        Assert.Collection(list.splashes,
            s => Assert.Equal(("a.png", 3, 1), (s.pic, s.time, s.clickable)),
            s => Assert.Equal(("b.png", 5, 0), (s.pic, s.time, s.clickable)));
    }

    /// <summary>
    /// These rows fit cumulative thresholds of 9, 21, 36, 54 and 75 saved hammers, each adding 5
    /// percent and capped after the fifth; for example 25 passes two and gives 1.10, and 500 stays
    /// at 1.25.
    /// </summary>
    [Theory]
    [InlineData(0, 1.00f)]
    [InlineData(8, 1.00f)]
    [InlineData(9, 1.05f)]
    [InlineData(25, 1.10f)]
    [InlineData(74, 1.20f)]
    [InlineData(75, 1.25f)]
    [InlineData(500, 1.25f)]
    public void SlotPrizeValueAddsFivePercentPerTier(int saved, float expected)
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        string savedFolder = Environment.GetEnvironmentVariable("GAME_SAVE_FOLDER");
        Environment.SetEnvironmentVariable("GAME_SAVE_FOLDER", folder);
        try
        {
            File.WriteAllText(Path.Combine(folder, "user_data.json"), "{\"SlotPrizes\":{\"Hammer\":" + saved + "}}");

            Assert.Equal(expected, SlotUtils.GetSlotPrizeValue(SlotPrizeType.Hammer), 0.0001f);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_FOLDER", savedFolder);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void AwardTargetsGiveEachKeysThresholds()
    {
        // award_jewel must return the very same array as award_jewelry without being one of the 17
        // listed keys; an unknown key gives null.
        Assert.Equal(new[] { 50, 250, 500 }, AwardTargets.GetTargets("award_bread"));
        Assert.Equal(new[] { 0 }, AwardTargets.GetTargets("award_collector"));
        Assert.Same(AwardTargets.GetTargets("award_jewelry"), AwardTargets.GetTargets("award_jewel"));
        Assert.Null(AwardTargets.GetTargets("award_unknown"));
        Assert.Equal(17, AwardTargets.GetTargetKeys().Length);
        Assert.DoesNotContain("award_jewel", AwardTargets.GetTargetKeys());
    }

    [Theory]
    [InlineData(0, 2, "bcad")]
    [InlineData(3, 0, "dabc")]
    [InlineData(1, 1, "abcd")]
    public void MoveElementInsertsAtTheIndexAfterRemoval(int from, int to, string expected)
    {
        // The element is removed first and then inserted at the target index of the shorter list:
        // (0, 2) turns abcd into bcd and then bcad.
        var list = new List<char>("abcd");

        list.MoveElement(from, to);

        Assert.Equal(expected, string.Concat(list));
    }
}
