// The phone host: dotnet run --project stubs/PhoneHost -- <AppName> [script]. Commands come one a line from the script or standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PhoneHost <AppName> [script]");
                return 2;
            }
            TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
            string first = input.ReadLine();
            while (first != null && (first.Trim().Length == 0 || first.TrimStart().StartsWith("#"))) first = input.ReadLine();
            string open = first != null && first.TrimStart().StartsWith("open ") ? first.Trim().Substring(5).Trim() : null;
            if (open != null) Console.WriteLine("> " + first.Trim());
            PhoneEngine engine = new PhoneEngine(args[0], open, Console.WriteLine);
            string line = open == null ? first : input.ReadLine();
            while (line != null && (!engine.Closed || line.Trim() == "restart"))
            {
                engine.Run(line);
                line = input.ReadLine();
            }
            return 0;
        }
    }
}
