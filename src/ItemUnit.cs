using UnityEngine;

/// <summary>
/// An owned item stack: table data plus a saved stack whose Amount lives in Abilty. Stacks of
/// the same item merge up to GameMain.ITEM_STACK_LINIT.
/// </summary>
public class ItemUnit
{
    public ItemAbility Abilty;
    public ItemData IData;
    public uint Uid;

    public uint ID
    {
        get{ return IData.ID;}
    }

    /// <summary>Model name under Models/Item, shown when the slime eats it.</summary>
    public string Art3D
    {
        get{ return IData.Art3D;}
    }

    /// <summary>Experience the slime gets for eating one.</summary>
    public uint Exp
    {
        get{ return IData.Exp;}
    }

    /// <summary>Element points the slime gets for eating one.</summary>
    public byte MutationRate
    {
        get{ return IData.MutationRate;}
    }

    public byte StackAmount
    {
        get{ return GameMain.ITEM_STACK_LINIT;}
    }

    public byte Amount
    {
        get{ return Abilty.Amount; }
        set { Abilty.Amount = value; }
    }

    public ItemUnit()
    {
    }

    public ItemUnit(ItemData idata, ItemAbility itemAB)
    {
        Abilty = itemAB;
        IData = idata;
        Uid = itemAB.Uid;
    }

    public bool CombineAble(ItemUnit compare)
    {
        if(compare.ID != this.ID)
            return false;

        // Added as ints, so byte amounts cannot wrap before the check.
        if(compare.Abilty.Amount + this.Abilty.Amount > this.StackAmount)
            return false;

        return true;
    }

    /// <summary>
    /// Adds up to the stack limit and returns what does not fit.
    /// </summary>
    public byte Combine(byte value)
    {
        int spaceLeft = this.StackAmount - this.Abilty.Amount;
        if(value <= spaceLeft)
        {
            this.Abilty.Amount += value;
            return 0;
        }
        else
        {
            this.Abilty.Amount = this.StackAmount;
            return (byte)(value - spaceLeft);
        }
    }
}
