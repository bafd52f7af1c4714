// The example host: `dotnet run --project host [-- --seed N]` starts the game at the title and reads
// commands from standard input, one a line. PlayerPrefs go to playerprefs.json in the working
// directory, or to the file PLAYERPREFS_PATH names.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = Environment.TickCount;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int given))
                {
                    seed = given;
                }
            }
            string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            var session = new Session(seed, string.IsNullOrEmpty(prefs) ? "playerprefs.json" : prefs);
            Console.WriteLine("Commands: key <w|a|s|d|up|down|left|right|escape>, swipe <up|down|left|right>, tap <x> <y>, click <name>, drag <from> <to>, wait <seconds>, show, quit");
            Console.WriteLine(session.Show());
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                Console.WriteLine(session.Run(line));
            }
            if (!session.Ended)
            {
                Application.Quit();
            }
            return 0;
        }
    }
}
