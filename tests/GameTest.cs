using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with no saved settings, no analytics calls, no boards of its
/// own and the console captured.
/// </summary>
public abstract class GameTest
{
    protected StringWriter output = new StringWriter();

    protected GameTest()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        File.Delete(prefs);
        Engine.Reset();
        Umeng.Analytics.calls.Clear();
        for (int i = 1; i <= 25; i++)
        {
            Resources.Register("Map/map" + i.ToString("D2"), null);
        }
        Screen.width = 1334;
        Screen.height = 750;
        Screen.orientation = ScreenOrientation.Portrait;
        Console.SetOut(output);
    }

    protected static PlayerMove Player
    {
        get { return PlayerMove.instance; }
    }

    protected static int[,] Map
    {
        get { return MapCreate.instance.map; }
    }

    protected static List<string> Calls
    {
        get { return Umeng.Analytics.calls; }
    }

    protected int Printed(string line)
    {
        return output.ToString().Split('\n').Count(l => l.Trim() == line);
    }

    /// <summary>
    /// Starts the game from the menu at a saved stage; given rows, on a board of its own: those
    /// rows stand on the floor, from column 1, under empty rows, walls all round.
    /// </summary>
    protected static void Play(int stage, params string[] rows)
    {
        if (rows.Length > 0)
        {
            Board(stage, rows);
        }
        Host.Begin();
        Engine.Run(1);
        Data.GameData.Stage = stage;
        Host.Apply("start");
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Apply(command);
        }
    }

    protected static void Board(int stage, params string[] rows)
    {
        var codes = new Dictionary<char, string> {
            { '#', "2" }, { '3', "3" }, { '4', "14" }, { '.', "1" }, { 'P', "11" }, { 'B', "5" }, { 'E', "4" }, { 'D', "10" },
            { '^', "9" }, { 'S', "a6" }, { 'G', "a8" }, { 'g', "a7" }, { 's', "b6" }, { 'h', "b7" }, { 'T', "c15" }, { 'k', "c8" } };
        var lines = new List<string>();
        for (int r = 0; r < 16; r++)
        {
            string row = r >= 15 - rows.Length && r < 15 ? rows[r - 15 + rows.Length] : "";
            lines.Add(string.Join("\t", Enumerable.Range(0, 16).Select(c =>
                r == 0 || r == 15 || c == 0 || c == 15 ? "2" : codes[c <= row.Length ? row[c - 1] : '.'])));
        }
        Resources.Register("Map/map" + stage.ToString("D2"), new TextAsset { text = string.Join("\n", lines) });
    }
}
