using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Runs the program as the example joins it: a scene started by its builders, typed commands, the
/// printed output.
/// </summary>
public abstract class Play
{
    private readonly StringWriter output = new StringWriter();
    private Commands commands;
    private int read;

    protected string Start(int scene, params string[] lines)
    {
        Console.SetOut(output);
        Commands.Start(scene);
        commands = new Commands(output);
        return Run(lines);
    }

    /// <summary>Carries out the commands and returns what was printed since the last call.</summary>
    protected string Run(params string[] lines)
    {
        foreach (var line in lines) commands.Execute(line);
        var printed = output.ToString().Substring(read);
        read += printed.Length;
        return printed;
    }

    protected string Show() => Run("show");

    /// <summary>The world point of a grid cell, as typed in tap and drag.</summary>
    protected static string At(int x, int y) => FormattableString.Invariant($"{(x - y) * 0.5f} {-(x + y) * 0.25f}");

    /// <summary>Puts a level of one layer, from its spawn attributes and slices, in place of the first level file.</summary>
    protected static void ReplaceFirstLevel(string spawn, string layer) => LevelManager.Instance.fileInfosTxt[0] =
        new TextAsset($"<level><heroSpawn {spawn} facingDirection='E' /><layer><default floor='Stone2' />{layer}</layer></level>");

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static T BlockAt<T>(int x, int y) where T : Block =>
        PlayerLoop.Roots.First(r => r.name == "Puzzle").transform.Cast<Transform>()
            .Select(t => t.GetComponent<T>()).First(b => b != null && b.Coord == new Vector2Int(x, y));

    protected static Vector2Int HeroCell => Find<HeroBehaviour>().transform.parent.GetComponent<Block>().Coord;
}
