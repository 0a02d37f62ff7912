using System;

/// <summary>
/// The start: `dotnet run --project player -- [server url]`, then one command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GamePlayer player = new GamePlayer(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
        Console.Write(player.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
                continue;
            try
            {
                Console.Write("> " + line + "\n" + player.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("> " + line + "\nerror: " + (e.InnerException ?? e).Message);
            }
        }
    }
}
