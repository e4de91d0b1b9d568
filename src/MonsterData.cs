using System;
using System.Collections.Generic;

/// <summary>
/// One row of the monster table.
/// </summary>
public class MonsterData
{
    public uint ID;
    public uint NameID;
    /// <summary>Race ID, also the string ID of the race name.</summary>
    public uint Race;
    /// <summary>Model name under Models/Monster.</summary>
    public string Model;
    public byte Rare;
    /// <summary>1 warrior, 2 lancer, 3 archer, 4 shield, 5 magic.</summary>
    public byte Occupation;
    public byte Attribute;
    /// <summary>0 road, 1 fly.</summary>
    public byte MoveType;
    /// <summary>Body size 1-3.</summary>
    public byte BodType;
    /// <summary>AP needed to put the monster on the field.</summary>
    public byte Cost;
    /// <summary>Base attack and HP at level 1.</summary>
    public int Attack1;
    public int HP1;
    public int Exp;
    public int Coin;
    public uint Skill1;
    public uint Display1;
    public uint Display2;
    public uint Display3;
    /// <summary>Drop items: "itemID,rate,itemID,rate,..." with rates in percent.</summary>
    public string Item;

    /// <summary>
    /// Icon sprite of the monster, named after its model.
    /// </summary>
    public string GetArtIcon()
    {
        return Model;
    }

    public string GetAttributeIcon()
    {
        return "attri_" + Attribute.ToString("00");
    }

    public string GetOccuIcon()
    {
        return "occu_" + Occupation.ToString("00");
    }

    public string GetFlyIcon()
    {
        return MoveType == (byte)MonsterMoveType.Fly ? "icons_attributes_fly" : "icons_attributes_move";
    }

    /// <summary>
    /// Occupation name from the string table (50003-50007), empty for an unknown occupation.
    /// </summary>
    public string GetOccuStr()
    {
        switch (Occupation)
        {
            case 1:
                return DataTableManager.GetTableString(50003);
            case 2:
                return DataTableManager.GetTableString(50004);
            case 3:
                return DataTableManager.GetTableString(50005);
            case 4:
                return DataTableManager.GetTableString(50006);
            case 5:
                return DataTableManager.GetTableString(50007);
        }
        return string.Empty;
    }

    /// <summary>
    /// Display of one of this monster's skills: Display1 belongs to Skill1. Any other skill has no
    /// display here (0).
    /// </summary>
    public uint GetDisplayID(uint skillID)
    {
        if (skillID == Skill1)
            return Display1;
        return 0;
    }

    /// <summary>
    /// Splits a drop string "itemID,rate,itemID,rate,..." into item ID and rate pairs. An empty
    /// string gives no drops; a repeated item keeps its last rate.
    /// </summary>
    public static Dictionary<uint, byte> GetMonsterDropItem(string items)
    {
        Dictionary<uint, byte> result = new Dictionary<uint, byte>();
        if (string.IsNullOrEmpty(items))
            return result;

        string[] parts = items.Split(',');
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            result[Convert.ToUInt32(parts[i].Trim())] = Convert.ToByte(parts[i + 1].Trim());
        }
        return result;
    }
}
