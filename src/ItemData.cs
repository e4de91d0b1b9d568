/// <summary>
/// One row of the item table. The eat traits use 99 for "none".
/// </summary>
public class ItemData
{
    public uint ID;
    public uint NameID;
    public uint FuncDescripts;
    /// <summary>Icon sprite name.</summary>
    public string Art2D;
    /// <summary>Model name under Models/Item, shown when the slime eats it.</summary>
    public string Art3D;
    /// <summary>Experience and element points the slime gets for eating one.</summary>
    public uint Exp;
    public byte MutationRate;
    /// <summary>Rarity 1-5, also the eat trait for rarity; Rare2 is a second rarity trait.</summary>
    public byte Rare;
    public byte Rare2;
    public byte Attribute;
    /// <summary>1-based body size trait.</summary>
    public byte BodyType;
    /// <summary>0-based movement trait.</summary>
    public byte MoveType;
    /// <summary>1-based occupation trait.</summary>
    public byte Occupation;
    /// <summary>Race trait (5000 onward).</summary>
    public uint Race;
    /// <summary>What using the item does; 3 speeds up the slime's moves by ParamA.</summary>
    public byte UseClass;
    public int ParamA;
}
