using System;
using System.Globalization;

/// <summary>
/// The start: builds level N's scene (or, with `awards`, the award screen) and runs it, reading typed commands (look, click NAME,
/// hover NAME, leave NAME, wait SECONDS, quit) from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool awards = args.Length > 0 && args[0] == "awards";
        int level = awards ? 0 : args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1;
        if (!awards && (level < 1 || level > 5))
        {
            Console.Error.WriteLine("usage: Start LEVEL (1 to 5) | Start awards");
            return 2;
        }
        StartScene scene = awards ? AwardScene.Load() : LevelScene.Load(level);
        Console.WriteLine($"{(awards ? "Award screen shown" : $"Level {level} started")}. Commands: look, click NAME, hover NAME, leave NAME, wait SECONDS, quit.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "look":
                    Console.Write(scene.Look());
                    break;
                case "click":
                case "hover":
                case "leave":
                    Console.WriteLine(scene.Pointer(parts[0], argument) ? $"{parts[0]} {argument}" : $"nothing named {argument} takes a {parts[0]}");
                    // A typed command is slower than a hand on the mouse: the screen runs on meanwhile.
                    scene.Wait(0.15f);
                    break;
                case "wait":
                    if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        scene.Wait(seconds);
                        Console.WriteLine($"waited {seconds}s");
                    }
                    else
                    {
                        Console.WriteLine("wait SECONDS");
                    }
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("commands: look, click NAME, hover NAME, leave NAME, wait SECONDS, quit");
                    break;
            }
        }
        return 0;
    }
}
