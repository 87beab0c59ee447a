using System;
using System.Globalization;
using System.IO;

/// <summary>
/// dotnet run --project example -- [--seed N] [--data DIR] [--touch], then one command a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int seed = Environment.TickCount;
        string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
        bool touch = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seed":
                    seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                    break;
                case "--data":
                    data = args[++i];
                    break;
                case "--touch":
                    touch = true;
                    break;
                default:
                    Console.Error.WriteLine("usage: [--seed N] [--data DIR] [--touch]");
                    return 2;
            }
        }

        Game game = new Game(data, seed, touch);
        Console.WriteLine(game.Status());
        string line;
        while (!game.Quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }

            Console.WriteLine(game.Run(line));
        }

        return 0;
    }
}
