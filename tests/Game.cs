using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one global player, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game as the start does, on a save folder of its own.</summary>
public sealed class Game : IDisposable
{
    public readonly string SaveDir;

    public Game(string saveDir = null)
    {
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "slime-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Host.Boot();
    }

    /// <summary>Runs start commands, one a line, and gives back what they printed.</summary>
    public string Run(params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            foreach (string line in lines)
                Host.Execute(line);
        }
        finally
        {
            Console.SetOut(old);
        }
        return sw.ToString();
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
