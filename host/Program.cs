using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: `Host [scene] [--seed N] [--input FILE]` builds the named scene (menu by default)
    /// and runs the input commands, one a line, from FILE or from standard input, until the input
    /// ends or the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "menu";
            int seed = 0;
            string inputFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out seed))
                {
                    i++;
                }
                else if (args[i] == "--input" && i + 1 < args.Length)
                {
                    inputFile = args[++i];
                }
                else if (!args[i].StartsWith("--"))
                {
                    scene = args[i];
                }
                else
                {
                    Console.Error.WriteLine("Usage: Host [scene] [--seed N] [--input FILE]");
                    return 2;
                }
            }

            if (inputFile != null && !File.Exists(inputFile))
            {
                Console.Error.WriteLine("Input file not found: " + inputFile);
                return 2;
            }

            Scenes.RegisterAll(seed);
            Engine.LoadScene(scene);
            if (Engine.SceneName != scene)
            {
                return 1;
            }

            using (TextReader input = inputFile == null ? Console.In : new StreamReader(inputFile))
            {
                string line;
                while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
                {
                    Commands.Run(line);
                }
            }
            return 0;
        }
    }
}
