// Starts the game as a phone would, then reads commands from standard input, one a line.
// Settings: MOFU_DATA (data folder, default "data"), MOFU_COUNTRY (the ip-check answer, none by
// default), MOFU_SEED (random seed, default 1).
using System;

public static class Program
{
    public static void Main()
    {
        string data = Environment.GetEnvironmentVariable("MOFU_DATA");
        string country = Environment.GetEnvironmentVariable("MOFU_COUNTRY");
        int seed;
        if (!int.TryParse(Environment.GetEnvironmentVariable("MOFU_SEED"), out seed)) seed = 1;
        Host.Start(string.IsNullOrEmpty(data) ? "data" : data, country, seed);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line)) return;
        }
        Host.Execute("quit");
    }
}
