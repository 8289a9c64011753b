using System;
using UnityEngine.StandIn;

/// <summary>
/// Plays the host's part: registers the scenes, starts the main menu (or the editor with "editor"),
/// then reads one command a line until quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Start(args.Length > 0 && args[0] == "editor" ? 2 : 0);
        var commands = new Commands(Console.Out);
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
            commands.Execute(line);
    }
}
