/// <summary>
/// Where the game is: on the login screen, in the town and lobby screens, or on a camp map.
/// Login comes first, so it is also the state before UI001_Login has started.
/// </summary>
public enum GameState
{
    Login,
    Main,
    LocalMap,
}

/// <summary>
/// The screens GameMain shows and hides by name, in their number order.
/// </summary>
public enum UIMember
{
    UI001_Login,
    UI002_Main,
    UI003_Battle,
    UI004_BattleTeam,
    UI005_WorldMap,
    UI006_LocalMap,
    UI007_TeamEdit,
    UI010_WorldBag,
    UI012_EatMain,
    UI013_EatMaterialEdit,
    UI014_LocalCamp,
    UI017_Talent,
    UI018_EatCatchMon,
    UI020_HeroShow,
    UI021_TeleportMark,
    UI022_TeleportList,
    UI023_AbilitySelectHero,
    UI024_AbilitySelectToMon,
    UI025_Hotel,
    UI026_SecretStoreList,
    UI027_UrgentMissionList,
    UI029_Shop,
    UI031_GameEndPage,
}

/// <summary>
/// Sort keys of the monster and skill lists: rarity, level, attribute, plus value (evolution
/// count) and ID.
/// </summary>
public enum SortItem
{
    UR,
    Lv,
    Attribute,
    PlusValue,
    ID,
}

/// <summary>
/// The screen that opened the monster detail page (UI009_MemberDetials), so it knows where to go
/// back to.
/// </summary>
public enum MonDetailFrom
{
    UI002_Town,
    UI004_BattleTeam,
    UI007_TeamEdit,
    UI012_EatMain_General,
    UI018_EatCatchMon,
    UI018_EatCatchMon_GetNewMon,
    UI020_HeroShow,
    UI023_AbilitySelectHero,
}

/// <summary>
/// The screen that opened the nature skill selection.
/// </summary>
public enum MonSelectNatureSkillFrom
{
    UI012_EatMain,
}
