// The Unity player's part for the stand-in engine: starts the game and runs one command a line from standard input.
using System;
using System.IO;

namespace CraftingDeadHost
{
    public static class Program
    {
        public static int Main(string[] pArgs)
        {
            var dataDir = Path.Combine(Path.GetTempPath(), "CraftingDead");
            // The loop stops one short of the end, so a trailing "--data" with no value is
            // ignored; if "--data" is given twice, the last one wins.
            for (var i = 0; i < pArgs.Length - 1; i++)
            {
                if (pArgs[i] == "--data")
                {
                    dataDir = pArgs[i + 1];
                }
            }
            Directory.CreateDirectory(dataDir);
            Game.Start(dataDir);

            var commands = new Commands();
            string line;
            // ReadLine returns null at the end of input, which ends the loop just like "quit", and
            // Game.Quit runs in both cases.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped, so command scripts can
                // carry comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                Console.WriteLine("> " + commands.Run(line));
            }
            Game.Quit();
            return 0;
        }
    }
}
