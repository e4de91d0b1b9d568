using System;
using System.Collections.Generic;

/// <summary>
/// One row of the camp (battle) table: which monsters a battle holds and on which map.
/// </summary>
public class CampData
{
    public uint ID;
    /// <summary>Stage prefab under Map/.</summary>
    public string Model;
    /// <summary>Background texture under Bg/Battle/.</summary>
    public string MapBg;
    /// <summary>Map ID, or several separated by commas (see StageData.GetMapID).</summary>
    public string MapID;
    public ushort Difficult;
    /// <summary>Monster that joins first, with MainProbability percent.</summary>
    public uint MainMonster;
    public byte MainProbability;
    /// <summary>Other monsters: "monsterID,rate,monsterID,rate,..." with rates in percent.</summary>
    public string Monsters;

    public Dictionary<uint, byte> GetMonsterToRateDic()
    {
        Dictionary<uint, byte> result = new Dictionary<uint, byte>();
        if (string.IsNullOrEmpty(Monsters))
            return result;

        string[] parts = Monsters.Split(',');
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            result[Convert.ToUInt32(parts[i].Trim())] = Convert.ToByte(parts[i + 1].Trim());
        }
        return result;
    }
}
