/// <summary>
/// Settings that hold for the whole game while it runs.
/// </summary>
public class GameSetting
{
    /// <summary>Language of the table strings: 0 is Chinese, any other value English.</summary>
    public static int Language = 0;

    public static void SetLanguageSetting(int language)
    {
        Language = language;
    }
}
