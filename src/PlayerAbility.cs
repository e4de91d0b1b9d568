using UnityEngine;

/// <summary>
/// The saved state of one monster: which monster it is (ID), its save UID, level, experience,
/// evolution count, tier and nature skill. PlayerBaseUnit pairs it with the table data.
/// </summary>
public class PlayerAbility
{
    // Monster ID in Data Table
    public uint ID;

    // The monster Uid in SaveData (0 for enemies)
    public uint UID;

    public ushort Lv = 1;
    /// <summary>Experience earned toward the next level.</summary>
    public uint currentExp = 0;

    /// <summary>Evolution count (+N), up to GameMain.EVO_COUNT_LIMIT; each adds 3% to the stats.</summary>
    public byte EvoCount = 0;
    /// <summary>Tier (UP.), each adds 15% to the stats.</summary>
    public byte Tier = 0;

    /// <summary>Skill ID of the nature skill.</summary>
    public uint NartualSkill;

    /// <summary>
    /// A new monster at level 1 with no evolution and the tier-0 nature skill 80000 (what
    /// UI012_EatMain's GetNaturalSkill gives for the lowest tier). An owned one
    /// (IsOwned: the player's pack or the catch pack) gets a new save UID; an enemy keeps UID 0.
    /// </summary>
    public static PlayerAbility PlayerABGenarator(MonsterData mdata, bool IsOwned)
    {
        PlayerAbility pAb = new PlayerAbility();
        if (IsOwned)
            pAb.UID = GameMain.saveData.GetNewUid();
        pAb.ID = mdata.ID;
        pAb.Lv = 1;
        pAb.currentExp = 0;
        pAb.EvoCount = 0;
        pAb.Tier = 0;
        pAb.NartualSkill = 80000;

        return pAb;
    }
}
