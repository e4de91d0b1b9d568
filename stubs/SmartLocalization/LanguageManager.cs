// Stand-in for SmartLocalization: the scripts name its namespace only; the game's own tables carry
// its strings (DataTableManager.GetTableString).
namespace SmartLocalization
{
    public class LanguageManager
    {
    }
}
