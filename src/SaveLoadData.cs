using UnityEngine;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Keeps the player's save as JSON in Application.persistentDataPath.
/// </summary>
public class SaveLoadData
{
    const string SAVE_FILE_NAME = "save.json";

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); }
    }

    /// <summary>
    /// The saved data, or a fresh save when there is no file; never null. A loaded save also sets
    /// the language it was saved with.
    /// </summary>
    public static PlayerSaveData LoadData()
    {
        string path = SavePath;
        if (!File.Exists(path))
            return new PlayerSaveData();

        PlayerSaveData data = JsonConvert.DeserializeObject<PlayerSaveData>(File.ReadAllText(path));
        if (data == null)
            return new PlayerSaveData();

        GameSetting.SetLanguageSetting(data.Laguage);
        return data;
    }

    /// <summary>
    /// Writes the save, making the folder if it is missing.
    /// </summary>
    public static void SaveData(PlayerSaveData data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(data, Formatting.Indented));
    }
}
