// The start: a console host that loads the game's scenes and reads one command a line from standard input.
using System;
using Example;

static class Program
{
    static int Main(string[] args)
    {
        string prefs = "game.prefs", log = null;
        int seed = Environment.TickCount;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--log") log = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        Play.Start(prefs, seed, log);
        Console.WriteLine(Play.Screen());
        Console.WriteLine("type: " + Play.Commands);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string said = Play.Run(line);
            if (said.Length > 0) Console.WriteLine(said);
            if (line.Trim() == "quit" || said.Contains("> the game quit")) break;
        }
        return 0;
    }
}
