using System;

/// <summary>
/// One row of the talent table: the talent's value at each level.
/// </summary>
public class TalentData
{
    public uint ID;
    /// <summary>Value per level, comma separated, starting with level 0.</summary>
    public string Percents;

    /// <summary>
    /// The talent's value at the given level; a level past the list gives the last value, an
    /// empty list 0.
    /// </summary>
    public byte GetTalentPercect(byte level)
    {
        if (string.IsNullOrEmpty(Percents))
            return 0;

        string[] values = Percents.Split(',');
        int index = level < values.Length ? level : values.Length - 1;
        return Convert.ToByte(values[index].Trim());
    }
}
