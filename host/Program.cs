// The host's entry: `dotnet run --project host [--script FILE] [--data DIR]`; commands come from the file or standard input.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null, data = "data";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--script") script = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }
            var game = new Game(data, Console.WriteLine);
            game.Start();
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while (!game.Quit && (line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                game.Run(line);
            }
            return 0;
        }
    }
}
