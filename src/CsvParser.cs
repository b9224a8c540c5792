/*
 * Parses CSV text into a two-dimensional string grid indexed by column, then row. SplitCsvGrid
 * splits the text into lines and passes each line through the SplitCsvLine regex twice: once to
 * find the widest row, and once to fill the grid and turn doubled quotes back into single quotes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CsvParser
{
    public static string[,] SplitCsvGrid(string csvText)
    {
        string[] lines = csvText.Split("\n"[0]);
 
        // finds the max width of row
        int width = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);
        }
 
        // creates new 2D string grid to output to
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                // Cells past the end of a short row, and the extra final column and row, are left
                // null.
                outputGrid[x, y] = row[x];
         
                // replaces "" with " in the output
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }
 
        return outputGrid;
    }
 
    // splits a CSV row 
    public static string[] SplitCsvLine(string line)
    {
        return (from Match m in Regex.Matches(line,
                @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
                RegexOptions.ExplicitCapture)
            select m.Groups[1].Value).ToArray();
    }
}
