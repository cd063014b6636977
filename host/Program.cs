// The start: dotnet run --project host -- [--seed N] [--data DIR], then commands on standard input.
using System;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            int? seed = null;
            string data = null;
            // Arguments are read in pairs, and a trailing unpaired argument is ignored, so "--seed
            // 5 x" reads only the seed 5. A seed that is not a number makes int.Parse throw.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else { Console.Error.WriteLine("usage: host [--seed N] [--data DIR]"); return 2; }
            }
            var session = new Session(seed, data);
            Console.WriteLine(Session.Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Each input line is echoed with "> " before its output. Quit or the end of input
                // ends the program with exit code 0.
                Console.WriteLine("> " + line);
                if (!session.Execute(line, Console.Out)) break;
            }
            return 0;
        }
    }
}
