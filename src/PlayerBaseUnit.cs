/*
 * Pairs a saved PlayerAbility with the monster's MonsterData row and derives a unit's figures from
 * the two. Static helpers keep GameMain's PlayerPack, keyed by monster ID, and CatchPack, keyed by
 * ability UID; enemy units are built without being stored. Instance methods turn the occupation
 * into move values, icon names and labels, and compute attack and HP from level, rarity, tier and
 * evolution count. The experience helpers all rest on ToolLevelTransExp, the cost of one level,
 * and on Floor, which rounds a level down to a multiple.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBaseUnit{
    
    public uint ID;
    public PlayerAbility Ability;
    public MonsterData MData;

    public PlayerBaseUnit(PlayerAbility pAB)
    {
        Ability = pAB;
        ID = pAB.ID;
        // MData is fetched from the monster table by the ability's ID; UpdatePlayer can replace it
        // later.
        MData = DataTableManager.GetMonsterData(pAB.ID);
    }
             
    public ushort Lv
    {
        get{ return Ability.Lv; }
    }
    
    // 配置一個Player
    public static PlayerBaseUnit CreatePlayer(uint ID)
    {
        // Because PlayerPack is keyed by monster ID, asking again for an owned monster returns the
        // stored unit. A monster ID with no table row, or with a row whose ID is 0, is logged and
        // gets null.
        if(GameMain.Inst.PlayerPack.ContainsKey(ID))
        {
            return GameMain.Inst.PlayerPack[ID];
        }
        else
        {
            MonsterData tempMnsterData = DataTableManager.GetMonsterData(ID);
            
            if(tempMnsterData != null && tempMnsterData.ID != 0)
            {
                PlayerAbility tempMonsterAb = PlayerAbility.PlayerABGenarator(tempMnsterData, true);
                GameMain.Inst.PlayerPack.Add(tempMnsterData.ID,new PlayerBaseUnit(tempMonsterAb));
                return GameMain.Inst.PlayerPack[tempMonsterAb.ID];
            }

            Debug.Log("CreatePlayer fault : " + ID);
            return null;
        }
    }

    public static PlayerBaseUnit CreateEnemyPlayer(uint ID)
    {    
        // The unit is not added to any pack, and every call builds a new one.
        MonsterData tempMnsterData = DataTableManager.GetMonsterData(ID);
        PlayerAbility tempMonsterAb = PlayerAbility.PlayerABGenarator(tempMnsterData,false);
        return new PlayerBaseUnit(tempMonsterAb);
    }

    
    public static bool DeletePlayer(uint ID)
    {
        // Returns true only when the ID was present and has been removed.
        if(GameMain.Inst.PlayerPack.ContainsKey(ID))
        {
           GameMain.Inst.PlayerPack.Remove(ID);
           return true;
        }
        return false;
    }
    
    // 更新player
    public static bool UpdatePlayer(uint ID, PlayerAbility pAB, PlayerBaseUnit Player)
    {
        // The monster ID comes from the ability, as in the constructor; the ID argument is not
        // used.
        MonsterData mdata = DataTableManager.GetMonsterData(pAB.ID);
        // The unit object is changed in place, so any code holding it sees the new ability and
        // table row. When false is returned, the unit is left unchanged.
        if(mdata == null || pAB == null || Player == null)
            return false;
        
        Player.ID = pAB.ID;
        Player.Ability = pAB;
        Player.MData = mdata;
        
        return true;
    }


    //-------捕獲的怪物-----//
    public static PlayerBaseUnit CreateCatchPlayer(uint ID)
    {
        // A caught unit is stored under its new ability's UID rather than the monster ID, and
        // DeleteCatchPlayer takes that UID.
        if(GameMain.Inst.CatchPack.ContainsKey(ID))
        {
            return GameMain.Inst.CatchPack[ID];
        }
        else
        {
            MonsterData tempMnsterData = DataTableManager.GetMonsterData(ID);
            PlayerAbility tempMonsterAb = PlayerAbility.PlayerABGenarator(tempMnsterData, true);
            GameMain.Inst.CatchPack.Add(tempMonsterAb.UID,new PlayerBaseUnit(tempMonsterAb));
            return GameMain.Inst.CatchPack[tempMonsterAb.UID];
        }
    }

    public static bool DeleteCatchPlayer(uint UID)
    {
        if(GameMain.Inst.CatchPack.ContainsKey(UID))
        {
           GameMain.Inst.CatchPack.Remove(UID);
           return true;
        }
        return false;
    }

    //--------------2D接口
    public int MoveCount()
    {
        // Move range by occupation: Fighter, Spearman and Defender move 2, Scout and Mage move 1,
        // and any other occupation moves 0.
        if(MData.Occupation == (byte)enumMonsterOccupation.Fighter || MData.Occupation == (byte)enumMonsterOccupation.Spearman || MData.Occupation == (byte)enumMonsterOccupation.Defender)
            return 2;
        else if(MData.Occupation == (byte)enumMonsterOccupation.Scout || MData.Occupation == (byte)enumMonsterOccupation.Mage)
            return 1;
        else
            return 0;
    }

    public string MoveGraphisStr()
    {
        // The move icon groups Spearman with Scout and Mage, while MoveCount groups it with
        // Fighter and Defender. Other occupations give an empty string.
        if(MData.Occupation == (byte)enumMonsterOccupation.Fighter || MData.Occupation == (byte)enumMonsterOccupation.Defender)
        {
            return "icons_move_fighter_defender";
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Spearman || MData.Occupation == (byte)enumMonsterOccupation.Scout || MData.Occupation == (byte)enumMonsterOccupation.Mage)
        {
            return "icons_move_shooter_mage_spearman";
        }
        else
            return string.Empty;
    }   

    public string AtkGraphisStr()
    {
        // Each occupation has its own range icon, except Fighter and Defender, which share one.
        // Other values give an empty string.
        if(MData.Occupation == (byte)enumMonsterOccupation.Fighter || MData.Occupation == (byte)enumMonsterOccupation.Defender)
        {
            return "icons_range_fighter_defender";
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Spearman)
        {
            return "icons_range_spearman";
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Scout)
        {
            return "icons_range_shooter";
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Mage)
        {
            return "icons_range_mage";
        }
        return string.Empty;
    }

    public string OccupationStr()
    {
        // Table strings: Fighter 50003, Spearman 50004, Scout 50005, Defender 50006, Mage 50007.
        // Unknown occupations give an empty string.
        if(MData.Occupation == (byte)enumMonsterOccupation.Fighter)
        {
            return DataTableManager.GetTableString(50003);
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Defender)
        {
            return DataTableManager.GetTableString(50006);
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Spearman)
        {
            return DataTableManager.GetTableString(50004);
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Scout)
        {
            return DataTableManager.GetTableString(50005);
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Mage)
        {
            return DataTableManager.GetTableString(50007);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the experience that fills one level, and levels above the limit cost the same as the
    /// limit. The cost is half the level squared (truncated) plus 3, plus extra terms at thresholds
    /// 15, 25 and 30 (×5 each) and 35, 40, 45 and 48 (×10 each). Each term uses the level rounded
    /// down to its threshold. For example, level 10 costs 50 + 3 = 53, and level 16 costs 128 + 3 +
    /// 15 × 5 = 206.
    /// </summary>
    public uint ToolLevelTransExp(int level)
    {
        if (level >= GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT)
        {
            level = GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT;
        }

        int tempExp = (int)(level * level / 2.0f) + 3 +
            Floor(level, 15) * 5 + Floor(level, 25) * 5 + Floor(level, 30) * 5 +
            Floor(level, 35) * 10 + Floor(level, 40) * 10 + Floor(level, 45) * 10 + Floor(level, 48) * 10;


        return (uint)tempExp;
    }
    
    // 輸入exp,得到可升級的等級
    public int Tool_InsertExpToUpLevel(uint AddExp)
    {
        // Counts the levels that AddExp pays for from the current level. The first level costs
        // only ExpToNextLevel, and each later one costs ToolLevelTransExp of the level being left.
        // For example, Lv 10 with currentExp 50 needs 3; AddExp 60 leaves 57 after that, level 11
        // costs 63, so the result is 1.
        uint tempToExp = ExpToNextLevel();

        // 連最前面等級都升不上去
        if(tempToExp > AddExp)
            return 0;

        int ResultLevel = 0;
        for (int i = 0; i < GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT; i++)
        {
            if (i == 0)
            {
                AddExp -= tempToExp;
            }
            else
            {
                tempToExp = ToolLevelTransExp(Lv + ResultLevel);

                if (AddExp >= tempToExp)
                {
                    AddExp -= tempToExp;
                }
                else
                {                    
                    return ResultLevel;
                }
            }
            
            ResultLevel++;
            // AddExp is unsigned, so this matches only when the experience is used up exactly.
            if (AddExp <= 0)
            {
                return ResultLevel;
            }

        }

        // The loop reached the level limit: every level counted is kept.
        return ResultLevel;
    }

    // 輸入目標等級及exp,得到條的長度
    public float Tool_AddExpToLevelBar(int lv, uint AddExp, float Amount)
    {
        // Amount is the bar's current fill, from 0 to 1, for level lv. If AddExp covers the
        // missing part the bar is full; otherwise the fill is (AddExp + cost × Amount) / cost. For
        // example, cost 53, Amount 0.5 and AddExp 10 give 36.5 / 53 ≈ 0.69.
        uint tempToExp = ToolLevelTransExp (lv);
        uint missingExp = (uint)(tempToExp * (1 - Amount));
        if(missingExp <= AddExp)
        {
            return 1;
        }
        else
        {
            return (AddExp + tempToExp * Amount) / tempToExp;
        }
    }

    //傳入等級,取得該等級與下級的百分比
    public float ToolCurrentLevelExp(int lv, uint exp)
    {
        // Treats exp as the total experience gathered from level 1 and pays each level's cost in
        // turn. Paying for lv in full gives 1, stopping before lv gives 0, and stopping inside lv
        // gives the remainder over lv's cost. For example, lv 2 with exp 5 pays 3 for level 1,
        // then 2 of level 2's 5, giving 0.4.
        int tempIntlv = 1;

        int TargetLevel = lv;
        uint RestExp = exp;

        if(RestExp < 0 || lv < 0)
            return 0;

        while(RestExp >= 0)
        {
            uint tempToExp = ToolLevelTransExp(tempIntlv);

            if(RestExp >= tempToExp)
            {
                if(tempIntlv >= TargetLevel)
                {
                   return 1;
                }
                else
                {
                    RestExp -= tempToExp;

                }
            }
            else
            {
                // With nothing left over, the bar is full only if the last level paid for reaches
                // lv.
                if(RestExp == 0)
                {
                    if(tempIntlv - 1 >= TargetLevel)
                    {
                       return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }

                if(tempIntlv >= TargetLevel)
                {
                    return (float)RestExp / ToolLevelTransExp(TargetLevel);
                }
                else
                {
                
                    return 0;
                }
            }
            tempIntlv++;
        }

        return 0;
    }

    //-------------等級行為
    public uint ExpToNextLevel()
    {
        // The cost of the current level minus the experience already in it; for example, Lv 10
        // with 50 of 53 gives 3.
        uint tempMaxExp = ToolLevelTransExp(Ability.Lv);
        return tempMaxExp - Ability.currentExp;
    }

    public int ExpTransLevel(uint exp)
    {
        return Ability.Lv;
    }

    public string RaceStr()
    {
        return DataTableManager.GetTableString(MData.Race);
    }
                                
    public string DetialAbilityTitle()
    {
        // Builds "label : skill name" from table string 50000 and the skill named by the ability's
        // NartualSkill.
        SkillData sdata = DataTableManager.GetSkillData(Ability.NartualSkill);
        return DataTableManager.GetTableString(50000) + " : " + DataTableManager.GetTableString(sdata.NameID);        
    }

    public string DetialSkillTitle()
    {
        // Same shape, using table string 50001 and the monster's Skill1.
        SkillData sdata = DataTableManager.GetSkillData(MData.Skill1);
        return DataTableManager.GetTableString(50001) + " : " + DataTableManager.GetTableString(sdata.NameID) ;        
    }


    public string OccupationIconStr()
    {        
        return MData.GetOccuIcon();
    }
    
    public string CharacIconStr()
    {
        return MData.GetArtIcon();      
    }

    /// <summary>
    /// The per-level rate is set by occupation (0.2, 0.3, 0.15, or 0 for others) and multiplied by
    /// 1.2 for each rarity step. The base adds Attack1/10 times Lv rounded down to a multiple of 5,
    /// and again to a multiple of 2. Tier then adds 15% and each evolution 3%, truncated. Example:
    /// a Fighter with Rare 0, Attack1 100 and Lv 7 gets 100 + 1.2 + 50 + 60 → 211. Tier 1 and
    /// EvoCount 2 add 21%, or (int)44.31 = 44, giving 255.
    /// </summary>
    public int GetAtk()
    {
        int tempResult = 0; //15
        int tempBaseValue = 0; //150
        float tempRate = 0; //0.2
       
        //幫s101計算 (s101xx)        
        if (MData.Occupation == (byte)enumMonsterOccupation.Fighter || MData.Occupation == (byte)enumMonsterOccupation.Scout )
        {
            tempRate = 0.2f;
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Mage || MData.Occupation == (byte)enumMonsterOccupation.Spearman )
        {
            tempRate = 0.3f;
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Defender)
        {
            tempRate = 0.15f;
        }
        
        for (int i = 0; i < MData.Rare; i++)
        {
            tempRate = tempRate * 1.2f ;
        }

        //(100 + 1 * 0.2 + 0.1 *10)
        tempBaseValue = (int)(MData.Attack1 + ( Lv - 1 ) * tempRate + Floor(Lv, 5) * (MData.Attack1/10f) + Floor(Lv, 2) * (MData.Attack1/10f));       

        //進化 +15,基礎的3%
        tempResult += Ability.Tier * 15;

        //m101是150,15的話是基礎值的10%
        tempResult += Ability.EvoCount * 3;
        return( tempBaseValue + (int)(tempResult / 100f * tempBaseValue) );      
    }

    /// <summary>
    /// Same formula on HP1, with rates 0.8 for Fighter and Scout, 0.6 for Mage and Spearman, and 1
    /// for Defender. For example, a Defender with Rare 1, HP1 200 and Lv 1 gets a rate of 1.2 and a
    /// base of 200, with no bonus at Tier 0 and EvoCount 0.
    /// </summary>
    public int GetHp()
    { 
        int tempResult = 0;
        int tempBaseValue = 0;
        float tempRate = 0;

        //幫s101計算        
        if (MData.Occupation == (byte)enumMonsterOccupation.Fighter || MData.Occupation == (byte)enumMonsterOccupation.Scout )
        {
            tempRate = 0.8f;
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Mage || MData.Occupation == (byte)enumMonsterOccupation.Spearman ) 
        {
            tempRate = 0.6f;
        }
        else if(MData.Occupation == (byte)enumMonsterOccupation.Defender)
        {
            tempRate = 1f;
        }
        
        for (int i = 0; i < MData.Rare; i++)
        {
            tempRate = tempRate * 1.2f ;
        }

        //(100 + 1 * 0.2 + 0.1 *10)
        tempBaseValue = (int)(MData.HP1 + ( Lv - 1 ) * tempRate + Floor(Lv, 5) * (MData.HP1/10f) + Floor(Lv, 2) * (MData.HP1/10f));       

        //進化 +15,基礎的3%
        tempResult += Ability.Tier * 15;

        //m101是150,15的話是基礎值的10%
        tempResult += Ability.EvoCount * 3;
        return( tempBaseValue + (int)(tempResult / 100f * tempBaseValue));      
    }

    
    /// <summary>
    /// Rounds value down to a multiple of significance, and multiples pass through unchanged:
    /// Floor(17, 15) = 15, Floor(10, 15) = 0, Floor(30, 15) = 30. Integer division truncates toward
    /// zero, so a negative value rounds up.
    /// </summary>
    public int Floor(int value, int significance)
    {
        if (value % significance != 0)
        {
            return value /significance * significance;
        }
        return value;
    }
}
