/*
 * Joins a saved nature-ability record, NatureAbilityAB, to its SkillData row and handles stacking.
 * Amount reads and writes through to the record, and StackAmount is 1, so a stack holds at most
 * one copy. ItemAbilityGerarator builds a new record with a fresh Uid and Amount 1, and
 * DeleteNatureSkill removes an entry from GameMain's NaturePack by Uid.
 */
using UnityEngine;

public class NatureAbilityUnit{

    public NatureAbilityAB Ability;
    public uint Uid;
    public SkillData SData;

    public uint ID
    {
        get{ return SData.ID;}
    }

    public string Art2D
    {
        get{ return SData.Art;}
    }

    public byte Rare
    {
        get{ return SData.Rare;}
    }

    public byte StackAmount
    {
        get{ return 1;}
    }
    
    public byte Amount
    {
        get{ return Ability.Amount; }
        set { Ability.Amount = value; }
    }

    public NatureAbilityUnit()
    {
    }

    public NatureAbilityUnit(SkillData sdata, NatureAbilityAB natureAb)
    {
        Ability = natureAb;
        SData = sdata;  
        Uid = natureAb.Uid;
    }

    public bool CombineAble(NatureAbilityUnit compare)
    {
        if(compare.ID != this.ID)
            return false;
        
        // Two units combine only if they share a skill ID and their total fits in StackAmount;
        // with both amounts at 1, the total of 2 does not fit.
        if(compare.Ability.Amount + this.Ability.Amount > this.StackAmount)
            return false;
        
        return true;
    }

    public byte Combine(byte value)
    {
        // Fills the stack and returns what did not fit. Amount 0 with value 1 gives Amount 1 and
        // returns 0; Amount 1 with value 2 returns 2.
        int spaceLeft = this.StackAmount - this.Ability.Amount;
        if(value <= spaceLeft)
        {
            this.Ability.Amount += value;
            return 0;
        }
        else
        {
            this.Ability.Amount = this.StackAmount;
            return (byte)(value - spaceLeft);
        }
    }

    public static bool DeleteNatureSkill(uint UID)
    {
        if(GameMain.Inst.NaturePack.ContainsKey(UID))
        {
           GameMain.Inst.NaturePack.Remove(UID);
           return true;
        }
        return false;
    }
}

public class NatureAbilityAB{
                  
    public uint ID;
    public uint Uid;

    // The Item Amount
    public byte Amount = 0;
    
    public static NatureAbilityAB ItemAbilityGerarator(SkillData skill)
    {
        NatureAbilityAB nAb = new NatureAbilityAB();        
        nAb.Uid = GameMain.saveData.GetNewUid();
        nAb.ID = skill.ID;
        nAb.Amount = 1;
        
        return nAb;
    }
}
