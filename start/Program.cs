using System;

/// <summary>Unity playing the game: boots, then runs one command a line from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        Host.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line))
                return;
        }
        Host.Quit();
    }
}
