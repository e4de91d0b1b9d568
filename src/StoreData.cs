using System.Collections.Generic;

/// <summary>
/// One row of the store table: a store with 15 goods slots. Each slot is a comma separated
/// string whose third field is the slot's weight in the store's refresh roll.
/// </summary>
public class StoreData
{
    public int ID;
    /// <summary>What the goods are paid in: 0 coins, 1 gold.</summary>
    public byte Currency;
    public string Commodity1;
    public string Commodity2;
    public string Commodity3;
    public string Commodity4;
    public string Commodity5;
    public string Commodity6;
    public string Commodity7;
    public string Commodity8;
    public string Commodity9;
    public string Commodity10;
    public string Commodity11;
    public string Commodity12;
    public string Commodity13;
    public string Commodity14;
    public string Commodity15;

    /// <summary>
    /// The 15 goods strings in slot order (an unset slot gives an empty string).
    /// </summary>
    public List<string> GetCommodityStr()
    {
        List<string> result = new List<string>
        {
            Commodity1, Commodity2, Commodity3, Commodity4, Commodity5,
            Commodity6, Commodity7, Commodity8, Commodity9, Commodity10,
            Commodity11, Commodity12, Commodity13, Commodity14, Commodity15,
        };
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i] == null)
                result[i] = string.Empty;
        }
        return result;
    }
}
