/// <summary>
/// One row of the string table: the text of an ID in each language.
/// </summary>
public class StringData
{
    public uint ID;
    public string Chinese;
    public string English;
}
