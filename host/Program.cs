// The start: runs the game the way the engine would on an Android device, and reads a player's
// commands from standard input (typed, or piped from a file). Logs go to standard error.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(args.Length > 1 && args[0] == "--prefs" ? args[1] : "playerprefs.json");
        Console.WriteLine(Session.Help);
        Console.WriteLine(session.Screen());
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(session.Execute(line));
        }
    }
}
