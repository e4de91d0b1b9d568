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
        // A new process starts in language 0.
        GameSetting.SetLanguageSetting(0);
        Host.Boot();
    }

    /// <summary>Quits as closing the game does and boots again on the same save.</summary>
    public Game Restart()
    {
        Host.Quit();
        Engine.Reset();
        return new Game(SaveDir);
    }

    /// <summary>Taps to start and waits for the lobby to be built.</summary>
    public string Enter()
    {
        return Run("call UI001_Login.ClickToStart", "wait 2");
    }

    /// <summary>Changes the save file on disk, as if it had been written so.</summary>
    public void EditSave(Action<PlayerSaveData> edit)
    {
        string path = Path.Combine(SaveDir, "save.json");
        PlayerSaveData data = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerSaveData>(File.ReadAllText(path));
        edit(data);
        File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(data));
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
