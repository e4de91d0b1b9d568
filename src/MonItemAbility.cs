/*
 * MonItemUnit presents a monster as a stackable item. Its ID, icon, attribute and rarity are read
 * from its MonsterData, StackAmount is fixed at 200, and the display name is looked up once in the
 * constructor. MonItemAbility is a separate plain record of table ID, save Uid and amount.
 */
using UnityEngine;

public class MonItemUnit {

    public uint ID
    {
        get{ return MData.ID;}
    }

    public string Art2D
    {
        get{ return MData.GetArtIcon();}
    }

    public byte Attribute
    {
        get{ return MData.Attribute;}
    }
                 
    public byte StackAmount
    {
        get{ return 200; }
    }

    public byte Rare
    {
        get{ return MData.Rare; }
    }
        
    public PlayerAbility Abilty;
    public MonsterData MData;
    public string Descripts;
    public string Name;

    /// <summary>
    /// With this constructor MData stays null until it is assigned, and every data-backed property
    /// reads through it.
    /// </summary>
    public MonItemUnit()
    {
    }
             
    public MonItemUnit(MonsterData mdata, PlayerAbility monItemAB)
    {
        Abilty = monItemAB;
        MData = mdata; 
        Name = DataTableManager.GetTableString( mdata.NameID );     
    }

    public bool CombineAble(ItemUnit compare)
    {
        return true;
    }

    public byte Combine(byte value)
    {
        return 1;
    }
}

public class MonItemAbility{
                  
    // Item ID in Data Table
    public ushort ID;

    // The item Uid in SaveData
    public int Uid;

    // The Item Amount
    public byte Amount = 0;
}
