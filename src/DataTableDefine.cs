using System;

namespace DataTableDefine
{
    /// <summary>
    /// Every data table of the game. Each value names its JSON file under Resources/json through
    /// its EnumClassValue; UI001_Login loads them all in this order.
    /// </summary>
    public enum EnumDataTables
    {
        [EnumClassValue("StringData")]
        StringData,
        [EnumClassValue("MonsterData")]
        MonsterData,
        [EnumClassValue("SkillData")]
        SkillData,
        [EnumClassValue("ItemData")]
        ItemData,
        [EnumClassValue("StageData")]
        StageData,
        [EnumClassValue("CampData")]
        CampData,
        [EnumClassValue("MapData")]
        MapData,
        [EnumClassValue("TileData")]
        TileData,
        [EnumClassValue("CampMapData")]
        CampMapData,
        [EnumClassValue("WorldMapData")]
        WorldMapData,
        [EnumClassValue("StoreData")]
        StoreData,
        [EnumClassValue("TalentData")]
        TalentData,
        [EnumClassValue("MissionData")]
        MissionData,
        [EnumClassValue("UrgentMissionData")]
        UrgentMissionData,
        [EnumClassValue("EffectsData")]
        EffectsData,
        [EnumClassValue("DisplayData")]
        DisplayData,
    }

    /// <summary>
    /// Tags an EnumDataTables value with the file name of its table (without extension).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumClassValue : Attribute
    {
        public string FileName;

        public EnumClassValue(string fileName)
        {
            FileName = fileName;
        }
    }
}
